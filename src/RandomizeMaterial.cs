using System;
using UnityEngine;

/// <summary>
/// On each enable, replaces one material slot on a renderer with a random entry from a list. When
/// no renderer is assigned, it looks for one on this object and then on its children. A missing
/// renderer or a slot index past the renderer's material count deactivates the object and logs an
/// error.
/// </summary>
public class RandomizeMaterial : MonoBehaviour
{
    public Renderer targetRenderer;
    public Material[] materials;
    public int materialIndex;
    private Material[] rendererMaterials;

    private void OnEnable()
    {
        RandomizeMaterialNow();
    }

    private void RandomizeMaterialNow() {
        // With an empty list the renderer is left unchanged.
        if(this.materials.Length == 0) {
            return;
        }
        if(this.targetRenderer == null) {
            this.targetRenderer = base.GetComponent<Renderer>();
            if(this.targetRenderer == null) {
                this.targetRenderer = base.GetComponentInChildren<Renderer>();
            }
        }
        if(this.targetRenderer == null) {
            base.gameObject.SetActive(false);
            Debug.LogError("RandomizeMaterial > renderer not found");
            return;
        }
        // Renderer.materials returns a copy of the array, so the slot is changed in that copy and
        // the whole array is written back.
        this.rendererMaterials = this.targetRenderer.materials;
        if(this.rendererMaterials.Length <= this.materialIndex) {
            base.gameObject.SetActive(false);
            Debug.LogError("RandomizeMaterial > material index #" + this.materialIndex + " not found");
            return;
        }
        // The int overload of Random.Range excludes its upper bound, so every index from 0 to
        // Length-1 can be picked.
        this.rendererMaterials[this.materialIndex] = this.materials[UnityEngine.Random.Range(0, this.materials.Length)];
        this.targetRenderer.materials = this.rendererMaterials;
    }

    private void OnDisable() {
        this.rendererMaterials = null;
    }
}
