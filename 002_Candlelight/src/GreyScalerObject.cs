/*
 * Greys out every non-text UI graphic on this object and its children, including inactive ones.
 * Each gets its own copy of greyScaleMaterial tinted with the graphic's color. SetGrey first calls
 * Reset, so repeated calls rebuild the snapshots instead of stacking copies. Reset, also run on
 * destroy, restores the saved materials and destroys the copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreyScalerObject : MonoBehaviour
{
    struct TargetSnapshot
    {
        public UnityEngine.UI.Graphic target;
        public Material material;
        public Material greyMaterialGenerated;
    }

    public Material greyScaleMaterial;

    List<TargetSnapshot> snapshots = new List<TargetSnapshot>();

    private void OnDestroy()
    {
        Reset();
    }

    public void SetGrey()
    {
        // Restores and frees any earlier grey copies first, so the saved material is always the
        // non-grey one.
        Reset();

        UnityEngine.UI.Graphic[] graphics = GetComponents<UnityEngine.UI.Graphic>();

        for (int i = 0; i < graphics.Length; i++)
        {
            // Text is left untouched. GrayScaleIgnore exempts only the object it is on, not that
            // object's children.
            if (graphics[i] is UnityEngine.UI.Text || graphics[i].GetComponent<GrayScaleIgnore>() != null)
            {
                continue;
            }
            TakeSnapShot(graphics[i]);
        }

        // true includes inactive children; this object's own graphics were taken above.
        UnityEngine.UI.Graphic[] chidlrenGraphics = GetComponentsInChildren<UnityEngine.UI.Graphic>(true);

        for (int i = 0; i < chidlrenGraphics.Length; i++)
        {
            // GetComponentsInChildren also returns this object's own graphics; the gameObject
            // check stops them from being snapshotted twice.
            if (chidlrenGraphics[i] is UnityEngine.UI.Text || chidlrenGraphics[i].GetComponent<GrayScaleIgnore>() != null || chidlrenGraphics[i].gameObject == gameObject)
            {
                continue;
            }
            TakeSnapShot(chidlrenGraphics[i]);
        }

    }

    private void TakeSnapShot(UnityEngine.UI.Graphic target)
    {
        TargetSnapshot snapshot;
        snapshot.target = target;
        snapshot.material = target.material;
        snapshot.greyMaterialGenerated = new Material(greyScaleMaterial);
        // Copies the graphic's current color into the new material's _Color property.
        snapshot.greyMaterialGenerated.SetColor("_Color", target.color);
        target.material = snapshot.greyMaterialGenerated;
        snapshots.Add(snapshot);
    }

    public void Reset()
    {
        foreach (var snapshot in snapshots)
        {
            // Null checks cover copies or graphics destroyed since the snapshot, such as children
            // removed before OnDestroy runs Reset.
            if (snapshot.greyMaterialGenerated != null)
            {
                Destroy(snapshot.greyMaterialGenerated);
            }
            
            if (snapshot.target != null)
            {
                snapshot.target.material = snapshot.material;
            }
        }
        snapshots.Clear();
    }
}
