/*
 * Adds GetFloat2 to ISFSObject, which reads a float value and narrows it to float when the stored
 * value is a double.
 */
using System;
using Sfs2X.Entities.Data;

public static class ISFSObjectExtensions  
{
    // extend isfsobject class with getFloat2
    public static float GetFloat2(this ISFSObject sfsObj, String key)
    {
        try
        {
            return sfsObj.GetFloat(key);
        }
        catch (System.InvalidCastException) {
    
            return (float)sfsObj.GetDouble(key);
        }
    }
}
