using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager providing easy access to Canvases
/// </summary>
public class CanvasManager : MonoBehaviour
{
    /// <summary>
    /// Filled in the inspector; Awake registers the entries in list order.
    /// </summary>
    [SerializeField] private List<Translation> startTranslations;

    private Dictionary<Canvases, GameObject> translations = new Dictionary<Canvases, GameObject>();

    private Dictionary<Canvases, Canvas> canvases = new Dictionary<Canvases, Canvas>();
    /// <summary>
    /// Get a reference to a canvas' gameobject
    /// </summary>
    /// <param name="canvas">The wanted canvas</param>
    /// <returns>Null if there is no canvas with this name</returns>
    public GameObject Transelate(Canvases canvas)
    {
        // Returns the registered GameObject even if it has no Canvas component or was registered
        // as null.
        if (!translations.ContainsKey(canvas))
        {
            return null;
        }

        return translations[canvas];
    }

    /// <summary>
    /// Initialize references
    /// </summary>
    void Awake()
    {
        // For duplicate Canvases keys the first entry wins, because AddCanvas rejects later ones.
        for (int i = 0; i < startTranslations.Count; i++)
        {
            Canvases canvas = startTranslations[i].Canvas;
            GameObject canvasObject = startTranslations[i].GameObject;
            AddCanvas(canvas, canvasObject);
        }
    }
    /// <summary>
    /// sets all canvases to a state
    /// </summary>
    /// <param name="active">to what state</param>
    public void SetActiveAllCanvases(bool active)
    {
        foreach (var canvas in translations.Values)
        {
            // Entries may be null, since AddCanvas registers null objects too.
            if (canvas)
            {
                canvas.SetActive(active);
            }
        }
    }

    /// <summary>
    /// Set a canvas state
    /// </summary>
    /// <param name="canvas">the canvas</param>
    /// <param name="active">to what state</param>
    public bool SetActiveCanvas(Canvases canvas, bool active)
    {
        if (!translations.ContainsKey(canvas))
        {
            return false;
        }

        // The registered GameObject must be non-null here.
        translations[canvas].SetActive(active);
        return true;
    }

    /// <summary>
    /// Check if a canvas is active
    /// </summary>
    /// <returns>is the canvas active</returns>
    public bool isCanvasActive(Canvases canvas)
    {
        if (!translations.ContainsKey(canvas))
        {
            return false;
        }

        // Uses activeSelf, so this is true even when a parent hides the canvas.
        return Transelate(canvas).activeSelf;
    }

    /// <summary>
    /// Adds a new canvas
    /// </summary>
    /// <param name="name">Name of the canvas (used for retrieval)</param>
    /// <param name="canvas">The gameobject of the canvas</param>
    /// <returns>if adding the canvas was successful. Fails if a canvas with this name already exists.</returns>
    public bool AddCanvas(Canvases name, GameObject canvas)
    {
        if (translations.ContainsKey(name))
        {
            return false;
        }

        // Registered before the checks below. A null or Canvas-less object still takes the name:
        // Transelate returns it, GetCanvasComponent returns null, and this call returns false.
        translations.Add(name, canvas);

        if (!canvas)
        {
            return false;
        }
        Canvas canvasComponent = canvas.GetComponent<Canvas>();

        if (canvasComponent == null)
        {
            return false;
        }

        canvases.Add(name, canvasComponent);
        return true;
    }

    /// <summary>
    /// Null for names never registered and for objects that had no Canvas component.
    /// </summary>
    public Canvas GetCanvasComponent(Canvases canvas)
    {
        if (!canvases.ContainsKey(canvas))
        {
            return null;
        }

        return canvases[canvas];
    }
    [System.Serializable]
    private class Translation
    {
        [SerializeField] private Canvases canvas;
        [SerializeField] private GameObject canvasGameObject;

        public Translation(Canvases canvas)
        {
            this.canvas = canvas;
            SetName();
        }

        public GameObject GameObject => canvasGameObject;

        public Canvases Canvas => canvas;

        public void SetName()
        {
        }
    }

    /// <summary>
    /// Editor reset appends one entry per Canvases value, with objects left to assign in the
    /// inspector. Existing entries stay.
    /// </summary>
    private void Reset()
    {
        foreach (Canvases canvas in Enum.GetValues(typeof(Canvases)))
        {
            Translation translation = new Translation(canvas);
            startTranslations.Add(translation);
        } 
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < startTranslations.Count; i++)
        {
            startTranslations[i].SetName();
        }
    }
}
