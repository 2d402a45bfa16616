/*
 * Progress bar for loading. Callers raise the needed count with Init or Add and the done count
 * with Finish. FixedUpdate fills the bar with their ratio and shows the current operation name.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public UnityEngine.UI.Image bar;
    public static LoadingScreen instance;

    [Header("Debug")]
    public UnityEngine.UI.Text Debug_Text;
    private int needCount;
    private int actualCount;
    private string currentOperation;

    void Awake()
    {
        instance = this;
    }

    public static void Init(int count)
    {

        instance.needCount += count;
    }

    public static void Add()
    {
        instance.needCount++;
    }

    public static void Finish()
    {
        instance.actualCount++;
    }

    public static void CurrentOperation(string name)
    {
        instance.currentOperation = name;
    }

    void FixedUpdate()
    {
        if (bar != null)
        {
            // E.g. 3 finished of 4 needed fills 0.75; finishing more than needed still caps the
            // bar at 1.
            bar.fillAmount = Mathf.Clamp01((float)actualCount / (float)needCount);
            Debug_Text.text = currentOperation;
        }
    }
}
