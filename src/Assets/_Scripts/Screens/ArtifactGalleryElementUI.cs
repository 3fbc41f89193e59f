/*
 * Inspector references for one gallery entry's image, name and description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifactGalleryElementUI : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text description;
}
