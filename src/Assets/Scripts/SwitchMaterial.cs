/*
 * Replaces every material slot on all MeshRenderers under a root with one material, and can put
 * the originals back. Init must run first: it caches the renderers and records each renderer's
 * materials by instance ID and slot index, which DoMaterialsSwitch(true) later restores. Without
 * Init the switch only logs a warning. The static variant swaps materials under any root without
 * caching, so its changes cannot be undone here. OnDestroy destroys the recorded materials and the
 * cached renderer components.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchMaterial : MonoBehaviour
{
    [SerializeField]
    private Transform targetModelRoot;
    [SerializeField]
    private Material materialOnWhichChange;

    /// <summary>
    /// Maps a renderer instance ID to a map of slot index to the material captured by Init.
    /// </summary>
    private Dictionary<int, Dictionary<int, Material>> sourceMaterials;
    private MeshRenderer[] targetModelMesheRenderers;

    public static void DoMaterialsSwitchStatic(Transform targetRoot, Material materialOnWhichChange)
    {
        MeshRenderer[] targetModelMesheRenderers = targetRoot.GetComponentsInChildren<MeshRenderer>();
        if (targetModelMesheRenderers == null)
        {
            Debug.LogWarning("On target object not found any mesh renderers. Aborting initialization...");
            return;
        }

        for (int i = 0; i < targetModelMesheRenderers.Length; i++)
        {
            Material[] sharedMaterials = targetModelMesheRenderers[i].sharedMaterials;
            if (sharedMaterials.Length == 0)
                continue;

            for (int j = 0; j < sharedMaterials.Length; j++)
            {
                sharedMaterials[j] = materialOnWhichChange;
            }

            // sharedMaterials returns a copy of the array, so the edited array must be assigned
            // back for the swap to apply.
            targetModelMesheRenderers[i].sharedMaterials = sharedMaterials;
        }
    }

    public void DoMaterialsSwitch(bool switchToOld = false)
    {
        if (targetModelMesheRenderers == null || targetModelMesheRenderers.Length == 0 || materialOnWhichChange == null)
        {
            Debug.LogWarning("On target object not found any mesh renderers or material on which should be changed not assigned. Aborting material switching...");
            return;
        }

        if (switchToOld)
        {
            ChangeToSourceMaterials();
            return;
        }

        for (int i = 0; i < targetModelMesheRenderers.Length; i++)
        {
            Material[] sharedMaterials = targetModelMesheRenderers[i].sharedMaterials;
            if (sharedMaterials.Length == 0)
                continue;

            for (int j = 0; j < sharedMaterials.Length; j++)
            {
                sharedMaterials[j] = materialOnWhichChange;
            }

            targetModelMesheRenderers[i].sharedMaterials = sharedMaterials;
        }
    }

    public void Init()
    {
        sourceMaterials = new Dictionary<int, Dictionary<int, Material>>();
        targetModelMesheRenderers = targetModelRoot.GetComponentsInChildren<MeshRenderer>();
        if (targetModelMesheRenderers == null)
        {
            Debug.LogWarning("On target object not found any mesh renderers. Aborting initialization...");
            return;
        }

        for (int i = 0; i < targetModelMesheRenderers.Length; i++)
        {
            // Reading materials rather than sharedMaterials gives per-renderer material instances,
            // which is why OnDestroy destroys these cached entries.
            Material[] sharedMaterials = targetModelMesheRenderers[i].materials;
            if (sharedMaterials.Length == 0)
                continue;
            
            int id = targetModelMesheRenderers[i].GetInstanceID();
            // Renderers with no slots get no entry, and ChangeToSourceMaterials skips the same
            // renderers, so its lookups only hit IDs added here.
            sourceMaterials.Add(id, new Dictionary<int, Material>());

            for (int j = 0; j < sharedMaterials.Length; j++)
            {
                sourceMaterials[id].Add(j, sharedMaterials[j]);
            }
        }
    }

    void ChangeToSourceMaterials()
    {
        if (targetModelMesheRenderers == null || targetModelMesheRenderers.Length == 0)
            return;

        for (int i = 0; i < targetModelMesheRenderers.Length; i++)
        {
            Material[] sharedMaterials = targetModelMesheRenderers[i].sharedMaterials;
            if (sharedMaterials.Length == 0)
                continue;
            
            int id = targetModelMesheRenderers[i].GetInstanceID();
            for (int j = 0; j < sharedMaterials.Length; j++)
            {
                // Assumes the slot count has not changed since Init; an extra slot would have no
                // recorded key.
                sharedMaterials[j] = sourceMaterials[id][j];
            }

            targetModelMesheRenderers[i].sharedMaterials = sharedMaterials;
        }
    }

    private void OnDestroy()
    {
        if (targetModelMesheRenderers == null || sourceMaterials == null)
            return;

        for (int i = 0; i < targetModelMesheRenderers.Length; i++)
        {
            int id = targetModelMesheRenderers[i].GetInstanceID();
            Dictionary<int, Material> entry;
            // Each recorded material is destroyed and then the renderer itself, so this component
            // takes the renderers with it.
            if (sourceMaterials.TryGetValue(id, out entry))
            {
                foreach (var material in entry)
                {
                    Destroy(material.Value);
                }
            }
            Destroy(targetModelMesheRenderers[i]);
        }
    }
}
