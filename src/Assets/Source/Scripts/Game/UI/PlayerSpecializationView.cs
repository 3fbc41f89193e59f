/*
 * Shows the player's two specializations as icons: the robot specialization through the element
 * settings, the auxiliary one through a serialized lookup table.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSpecializationView : MonoBehaviour
{
    [SerializeField] private Image robotsSpecIconImage;
    [SerializeField] private Image robotsSpecBlurIconImage;
    [SerializeField] private Image auxiliarySpecIconImage;
    [SerializeField] private ElementsSettings elementsSettings;

    /// <summary>
    /// Parallel lists: the sprite at index i is used for the type at index i.
    /// </summary>
    [SerializeField] private List<EPlayerSpecializationType> auxiliarySpecTypes;
    [SerializeField] private List<Sprite> auxiliarySpecTextures;

    void Start()
    {

    }


    void Update()
    {

    }

    public void SetRobotsSpecialization(ERobotSpecializationType elementType)
    {
        // The robot specialization is cast to an element type to look up both the icon sprite and
        // the blur tint.
        robotsSpecIconImage.sprite = elementsSettings.GetSprite((EElementType)elementType);
        robotsSpecBlurIconImage.color = elementsSettings.GetColor((EElementType)elementType);
    }

    public void SetAuxiliarySpecialization(EPlayerSpecializationType auxiliaryType)
    {
        int currentIndex = -1;

        for (int i = 0; i < auxiliarySpecTypes.Count; i++)
        {
            if (auxiliarySpecTypes[i] == auxiliaryType)
            {
                currentIndex = i;
                break;
            }
        }

        // An unknown type logs a warning and leaves the current icon unchanged.
        if (currentIndex < 0)
        {
            Debug.LogWarning("PlayerSpecializationView: Incorrect auxiliaryType");
            return;
        }
        
        auxiliarySpecIconImage.sprite = auxiliarySpecTextures[currentIndex];
    }
}
