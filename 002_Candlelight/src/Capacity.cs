/*
 * Shows one capacity in the UI: a row of dice icons, a short name text and a detail text that can
 * be opened or closed, plus two backgrounds that switch between a filled look and a free look.
 * SetCapacityData clears the previous dice and texts, rebuilds them from the data and marks the
 * slot filled, while null leaves the slot empty. The empty flag gates expand, so the detail text
 * can only open on a filled slot.
 */
using System;
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;

public class Capacity : MonoBehaviour
{
	public RectTransform capacityBar;
	public HyperText capacityResume;
	public CapacityTagConverter capacityTagConverter;
	public HyperText capacityInfo;
	public RectTransform dicesContainer;
	public GameObject dicePrefab;
	public Texture2D[] dicesImage;
	public RectTransform background, backgroundFree;
	
	private bool expanded;
	private bool empty;
	private CapacityData capacityData;
	
	void Awake()
	{
		// Starts empty, so the free background shows and the detail text stays hidden until data
		// arrives.
		this.setEmpty(true);
	}
	
	public void setEmpty( bool empty )
	{
		this.empty = empty;
		
		if ( empty )
		{
			this.hide();
		}
		
		this.backgroundFree.gameObject.SetActive(empty);
		this.background.gameObject.SetActive(!empty);
	}
	
	public CapacityData getCapacityData()
	{
		return this.capacityData;
	}
	
	public void SetCapacityData( CapacityData capacityData )
	{
		this.reset();
		
		// Assigned before the texts are converted, because a tag converter pointing at this
		// component reads the value back through getCapacityData.
		this.capacityData = capacityData;
		
		if ( capacityData == null )
		{
			this.setEmpty(true);
			return;
		}
		
		foreach ( int diceColor in capacityData.GetDices() )
		{
			this.addDice( diceColor );
		}

		this.capacityResume.text = capacityTagConverter.GetStringConvertion(Pokedex.GetInstance().GetText(capacityData.GetEffectData().GetIDName()));
		this.capacityInfo.text = capacityTagConverter.GetStringConvertion(Pokedex.GetInstance().GetText(capacityData.GetEffectData().GetIDDescription()));
		
		this.setEmpty(false);
	}
	
	public void addDice( int diceColor )
	{
		GameObject dice = UnityEngine.Object.Instantiate( this.dicePrefab );
		dice.transform.SetParent( this.dicesContainer.transform );
		dice.transform.localScale	= Vector3.one;
		dice.transform.localPosition = Vector3.zero;
		RawImage image = dice.GetComponent<RawImage>();
		// diceColor indexes dicesImage directly, so it must lie between 0 and the array length
		// minus one.
		image.texture			= this.dicesImage[diceColor];
		image.enabled			= true;
	}
	
	private void reset()
	{
		for ( int i=0; i < this.dicesContainer.transform.childCount; i++ )
		{
			// Destroy takes effect at the end of the frame, so childCount does not shrink during
			// this loop and every old die is removed.
			UnityEngine.Object.Destroy(this.dicesContainer.transform.GetChild(i).gameObject);
		}
		
		this.capacityResume.text	= string.Empty;
		this.capacityInfo.text		= string.Empty;
	}
	
	public bool isEmpty()
	{
		return this.empty;
	}
	
	public bool isExpanded()
	{
		return this.expanded;
	}
	
	public void expand()
	{
		if ( this.isEmpty() )
		{
			return;
		}
		this.capacityInfo.gameObject.SetActive(true);
		this.expanded = true;
	}
	
	public void hide()
	{
		this.capacityInfo.gameObject.SetActive(false);
		this.expanded = false;
	}
	
	public void toggleExpand()
	{
		if ( this.isExpanded() )
		{
			this.hide();
		}
		else
		{
			this.expand();
		}
	}
}
