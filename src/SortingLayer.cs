/*
 * Applies a sorting layer name and an order to every Renderer on this GameObject. Awake and
 * OnValidate push the serialized values through the property setters, so Inspector changes apply
 * in edit mode too. Code can also set LayerName or OrderInLayer at run time.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
    [SerializeField]
    int orderInLayer = 0;

    Renderer _renderer;

    // The name of the sorting layer the renderer should use.
    [SortingLayer]
    [SerializeField]
    string layerName = "Default";

    void Awake ()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    void OnValidate ()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    public string LayerName
    {
        get { return layerName; }
        set
        {
            layerName = value;
            // Each setter stores the value first, then copies it to all renderers found at that
            // moment.
            Renderer[] renderers = GetComponents<Renderer>();
            foreach (Renderer r in renderers)
            {
                r.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer
    {
        get { return orderInLayer; }
        set
        {
            orderInLayer = value;
            Renderer[] renderers = GetComponents<Renderer>();
            foreach (Renderer r in renderers)
            {
                r.sortingOrder = orderInLayer;
            }
        }
    }
}
