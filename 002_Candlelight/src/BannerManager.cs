/*
 * Component that exposes a public map from string keys to actions that take an int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BannerManager : MonoBehaviour
{
    public Dictionary<string, Action<int>> list = new Dictionary<string, Action<int>>();
}
