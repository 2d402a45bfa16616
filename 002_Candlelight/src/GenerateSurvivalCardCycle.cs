/*
 * On the first enable, fills the object with nbDays numbered day labels, each followed by a
 * separator, all cloned from the first child's templates.
 */
using UnityEngine;

public class GenerateSurvivalCardCycle : MonoBehaviour
{
    private bool isGenerated = false;
    public int nbDays = 30;
    void OnEnable()
    {
        if (isGenerated) return;
        for (int i = 1; i < transform.childCount; i++)
        {
            GameObject.Destroy(transform.GetChild(i).gameObject);
        }
        for (int i = 1; i < nbDays + 1; i++)
        {
            Transform t = Instantiate<Transform>(transform.GetChild(0).GetChild(0));
            t.GetComponent<UnityEngine.UI.Text>().text = i.ToString();
            t.parent = transform;
            // Every third day gets template child 2 and the rest get child 1: for days 3, 6 and 9,
            // (i-1) % 3 == 2.
            if ((i-1) % 3 == 2)
            {
                t = Instantiate<Transform>(transform.GetChild(0).GetChild(2));
            }
            else
            {
                t = Instantiate<Transform>(transform.GetChild(0).GetChild(1));
            }
            t.parent = transform;
        }
        isGenerated = true;
    }

}
