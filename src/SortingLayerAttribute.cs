/*
 * Empty PropertyAttribute marker placed on SortingLayer's layerName string field.
 */
using UnityEngine;

class SortingLayerAttribute : PropertyAttribute
{

}
