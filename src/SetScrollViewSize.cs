/*
 * At start, sets the panel's clip width to the parent widget's width and keeps the other clip
 * values.
 */
using UnityEngine;
public class SetScrollViewSize : MonoBehaviour
{
    public GameObject parentGameObject;
    public static Vector4 clipArea = new Vector4();
    // Use this for initialization
    void Start ()
    {
        UIWidget widget = parentGameObject.GetComponent<UIWidget>();
        UIPanel panel = GetComponent<UIPanel>();
        // clipArea is static, so each instance's Start overwrites the value all of them share.
        clipArea = panel.baseClipRegion;
        clipArea.z = widget.width;
        panel.baseClipRegion = clipArea;
        
        
        
    }
    
    // Update is called once per frame
    void Update ()
    {
        
    }
    
}
