/*
 * Row that shows a card fragment's image, its translated card name and its progress as total over
 * needed. Both SetItemData overloads go through the Hashtable version, which stores the values,
 * works out full and leftover counts and refreshes the UI. ApplyColor tints all three elements.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FragmentItem : MonoBehaviour
{
    public AsyncImage FragmentAsyncImage;
    public Text FragmentText;
    public Text FragmentProgression;

    [HideInInspector]
    public int id;

    [HideInInspector]
    public int totalAmount;

    [HideInInspector]
    public int neededFragments = 100;

    private int completedAccount;
    private int leftFragmentsAccount;

    private string nameTranslationKey = string.Empty;
    private RawImage fragmentAsyncImageRawImage;

    void Awake()
    {
        fragmentAsyncImageRawImage = FragmentAsyncImage.GetComponent<RawImage>();
    }

    public void SetItemData(Hashtable _data)
    {
        id = _data.getInt("id");
        totalAmount = _data.getInt("total_amount");
        neededFragments = _data.getInt("needed_fragments");      
        
        // neededFragments must not be zero, because integer division and modulo throw on it. A
        // total of 250 with 100 needed gives 2 complete and 50 left.
        completedAccount = totalAmount / neededFragments;
        leftFragmentsAccount = totalAmount % neededFragments;

        nameTranslationKey = "_NOM_CARTE_MAQUETTE_" + id.ToString();

        RefreshItemUI();
    }

    public void SetItemData(FragmentDatas.FragmentInfo _info)
    {
        Hashtable h = new Hashtable();
        h["id"] = _info.id;
        h["total_amount"] = _info.totalAmount;
        h["needed_fragments"] = _info.neededFragments;

        this.SetItemData(h);
    }

    public void RefreshItemUI()
    {
        FragmentDatas.SetImage(FragmentAsyncImage, id);
        FragmentText.text = TextManager.Tr(nameTranslationKey, string.Empty);
        // Shows the raw totals, such as "250/100", not the derived counts.
        FragmentProgression.text = totalAmount.ToString() + "/" + neededFragments.ToString();
    }

    public void ApplyColor(Color _color)
    {
        // Uses the RawImage cached in Awake, so call this only after Awake has run.
        fragmentAsyncImageRawImage.color = _color;
        FragmentText.color = _color;
        FragmentProgression.color = _color;
    }

    // Lorsque l'on click sur l'item de fragment
	public void Select () {
		TeamChatWindow.instance.SelectFragment (id);
	}
}
