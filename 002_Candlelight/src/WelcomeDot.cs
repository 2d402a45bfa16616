/*
 * Page dot for the news carousel: Init gives it its owner and position, and a click asks the owner
 * to jump to that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeDot : MonoBehaviour
{
	public Sprite imageSelected;
	public Sprite imageDeselected;
	
	private WelcomeNews owner;
	private int index = -1;
	
	public void SetSelected( bool selected )
	{
		this.GetComponent<Image>().sprite = selected ? imageSelected : imageDeselected;
	}
	
	public void Init( WelcomeNews _owner, int _index )
	{
		owner	= _owner;
		index	= _index;
	}
	
	public int GetIndex()
	{
		return index;
	}
	
	public void OnClick()
	{
		owner.OnDotClick( index );
	}
}
