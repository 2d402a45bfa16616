/*
 * Turns VALUE tags into the capacity's value, scaled by the number after * or /: VALUE*2 on a
 * value of 5 gives 10, VALUE/4 gives 1.25. Other tags go to the base converter.
 */
using System;

public class CapacityTagConverter : GeneralTagConverter
{
	public Capacity capacity;
	
	public override string GetTagConvertion(string evlanorTagFormat)
	{
		if ( evlanorTagFormat.StartsWith("VALUE") ) 
		{
			float value = capacity.getCapacityData().GetValue();
			
			if ( evlanorTagFormat.StartsWith("VALUE*") ) 
			{
				value *= float.Parse(evlanorTagFormat.Substring("VALUE*".Length));					
			} 
			else if ( evlanorTagFormat.StartsWith("VALUE/") ) 
			{
				value /= float.Parse(evlanorTagFormat.Substring("VALUE/".Length));					
			}
			
			return value.ToString();		
		}

		return base.GetTagConvertion(evlanorTagFormat);
	}
}
