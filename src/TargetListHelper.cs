/*
 * Serializable class with no fields or methods, so it holds no data.
 */
using UnityEngine;

[System.Serializable]
public class TargetListHelper
{
}
