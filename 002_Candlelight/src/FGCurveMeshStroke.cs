// FGCurveMeshInstance only holds one as its mesh generator and calls nothing on it.
using UnityEngine;

public class FGCurveMeshStroke : MonoBehaviour
{
}
