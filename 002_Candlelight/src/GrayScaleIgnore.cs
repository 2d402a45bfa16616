/*
 * Marker component: GreyScalerObject skips any graphic on an object carrying it.
 */
using UnityEngine;

public class GrayScaleIgnore : MonoBehaviour
{

}
