/*
 * On Awake, gives this object's Image its own copy of the Renderer material from
 * materialSupporter; it does nothing without a supporter or an Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubStanceMaterialTool : MonoBehaviour
{
    #region member variables

    [SerializeField]	private GameObject materialSupporter = null;

    #endregion


    #region MonoBehaviour methods

    void Awake()
    {
        if (materialSupporter == null) return;

        Image image = GetComponent<Image>();
        if (image == null) return;

        Material material = materialSupporter.GetComponent<Renderer>().material;
        image.material = Instantiate(material) as Material;
    }

    #endregion
}
