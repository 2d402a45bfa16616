/*
 * Greys out a fixed list of UI graphics by swapping each one's material for its own copy of
 * greyScaleMaterial. Snapshots store the previous material and the copy. Reset, also run on
 * destroy, restores the material and frees the copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreyScaler : MonoBehaviour
{
    struct TargetSnapshot
    {
        public UnityEngine.UI.Graphic target;
        public Material material;
        public Material GrayMaterial;
    }

    public UnityEngine.UI.Graphic[] targets;

    public Material greyScaleMaterial;

    List<TargetSnapshot> snapshots = new List<TargetSnapshot>();

    private void OnDestroy()
    {
        Reset();
    }

    public void SetGrey()
    {
        // Returns if the targets are already grey, so a second call cannot save the grey copy as
        // the material to restore.
        if (snapshots.Count > 0)
            return;

        for (int i = 0; i < targets.Length; i++)
        {   
                TargetSnapshot snapshot;
                snapshot.target = targets[i];
                // The material itself is saved, and Reset assigns it back.
                snapshot.material = targets[i].material;
                // Each target gets a separate copy, which Reset destroys; sharing one instance
                // would not allow a per-target Destroy.
                snapshot.GrayMaterial = new Material(greyScaleMaterial);
                targets[i].material = snapshot.GrayMaterial;
                snapshots.Add(snapshot);
        }
    }

    public void Reset()
    {
        foreach (var snapshot in snapshots)
        {
                Destroy(snapshot.GrayMaterial);
                snapshot.target.material = snapshot.material;
        }
        // Clearing the snapshots lets the next SetGrey run again.
        snapshots.Clear();
    }
}
