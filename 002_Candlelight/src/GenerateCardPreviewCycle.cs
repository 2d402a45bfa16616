/*
 * Shows a card and its evolutions on three preview cards that the user drags sideways and that
 * snap to one card. On first enable, a coroutine fills each CardScript along the evolution chain
 * of the player card selectedCardID. Update then turns mouse drags into an x offset, picks a card
 * on release, and eases position and scales toward it, enlarging the chosen card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SimpleJSON;

public class GenerateCardPreviewCycle : MonoBehaviour
{

    bool generated = false;

    [Header("Card Preview Section")]
    public Image[] cards;

    public float spacing;
    public float cardReducingMultiplier;
    float trueX;
    bool lerpFree = true;
    float X;
    float mouseOffset;
    float lerpX;
    int index;

    [Header("Card Creation")]
    public int selectedCardID;

    private void OnEnable()
    {
        // The fill happens on the first enable only; later enables keep the cards even if
        // selectedCardID has changed.
        if (!generated)
        {
            StartCoroutine(onEnable());
            generated = true;
        }
    }

    void Update()
    {
        float mouseX = Camera.main.ScreenToViewportPoint(Input.mousePosition).x * Screen.width;

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            lerpFree = false;
            trueX = X;
            mouseOffset = mouseX - trueX;
        }
        else if (Input.GetKey(KeyCode.Mouse0))
        {
            trueX = mouseX - mouseOffset;
            // Clamping lets the row be pulled 100 units past either end card.
            trueX = Mathf.Clamp(trueX, -(spacing * 2 + 100), 100);
            ApplyPoses(trueX);
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            if (Mathf.Abs(Mathf.Abs(X) - Mathf.Abs(trueX)) > spacing / 3)
            {
                // On release, index is trueX divided by -spacing and rounded: with spacing 400,
                // trueX -700 gives 1.75, which rounds to 2, so lerpX is -800. A drag of a third of
                // spacing or less keeps the old index, and the row eases back.
                index = Mathf.RoundToInt((trueX / (-spacing * 2)) * 2);
                lerpX = -spacing * index;
            }
            X = trueX;

            lerpFree = true;
        }

        if (lerpFree)
        {
            X = Mathf.Lerp(X, lerpX, Time.deltaTime * 10);
            ApplyPoses(X);

            for (int i = 0; i < cards.Length; i++)
            {
                if (i != index)
                {
                    cards[i].rectTransform.localScale = Vector3.Lerp(cards[i].rectTransform.localScale, Vector3.one * cardReducingMultiplier, Time.deltaTime * 10);
                }
                else
                {
                    cards[i].rectTransform.localScale = Vector3.Lerp(cards[i].rectTransform.localScale, Vector3.one, Time.deltaTime * 10);
                }
            }

        }
    }

    void ApplyPoses(float x)
    {
        cards[0].rectTransform.anchoredPosition = new Vector2(x, cards[0].rectTransform.anchoredPosition.y);
        cards[1].rectTransform.anchoredPosition = new Vector2(x + spacing, cards[1].rectTransform.anchoredPosition.y);
        cards[2].rectTransform.anchoredPosition = new Vector2(x + spacing * 2, cards[2].rectTransform.anchoredPosition.y);
    }


    IEnumerator onEnable()
    {
        int id_card = Datas_Card.player_card[selectedCardID]["id_carte"].AsInt;
        int evolution = 0;

        for(int i = 0; i < cards.Length; i++)
        {
            if (evolution > 0)
            {
                cards[i].GetComponent<CardScript>().cardDatas = Datas_Card.card[evolution.ToString()];

                if (Datas_Card.card[evolution.ToString()]["evolution"] != null)
                {
                    evolution = Datas_Card.card[evolution.ToString()]["evolution"].AsInt;
                }
            }
            else
            {
                cards[i].GetComponent<CardScript>().cardDatas = Datas_Card.card[id_card.ToString()];
                cards[i].GetComponent<CardScript>().cardPlyID = Datas_Card.player_card[selectedCardID]["id"].AsInt;

                // An evolution value of 0 sends the next card back to the else branch, so a card
                // without an evolution fills every remaining preview with itself.
                evolution = Datas_Card.card[id_card.ToString()]["evolution"].AsInt;
            }
        }

        yield return null;
    }
}
