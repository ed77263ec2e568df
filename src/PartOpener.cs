/*
 * Toggles between two sets of objects. Opening remembers the active state of each deactivate
 * entry, turns the activate set on and the deactivate set off. The next call restores the
 * remembered states and turns the activate set off. One shared flag flips after every call, so
 * calls alternate between opening and closing. DelayedOpen waits and then toggles, while
 * CloseDelayOpen waits between its two steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartOpener : MonoBehaviour
{
    [SerializeField]
    private GameObject[] activate;
    [SerializeField]
    private GameObject[] deactivate;

    private bool[] startState;

    bool active;

    private void Awake()
    {
        // Sized from deactivate at Awake, so each remembered state stays paired with its
        // deactivate entry by index.
        startState = new bool[deactivate.Length];
    }

    public void DelayedOpen(float delay = 0)
    {
        StartCoroutine(DelayedOpenCoroutine(delay));
    }

    public void Open()
    {
        StartOpen();
    }

    private void StartOpen()
    {
        if (!active)
        {
            for (int i = 0; i < startState.Length; i++)
            {
                if (deactivate[i] != null)
                {
                    startState[i] = deactivate[i].activeSelf;
                }

            }

            MassSetActive(activate, true);
            MassSetActive(deactivate, false);
        }
        else
        {
            for (int i = 0; i < startState.Length; i++)
            {
                if (deactivate[i] != null)
                {
                    deactivate[i].SetActive(startState[i]);
                }

            }

            MassSetActive(activate, false);
        }
        active = !active;
    }

    /// <summary>
    /// Must be run through StartCoroutine; calling it directly only creates the iterator and runs
    /// nothing.
    /// </summary>
    public IEnumerator CloseDelayOpen(float closeDelay)
    {
        if (!active)
        {
            for (int i = 0; i < startState.Length; i++)
            {
                if (deactivate[i] != null)
                {
                    startState[i] = deactivate[i].activeSelf;
                }
            }

            MassSetActive(activate, true);

            // When opening, the activate set shows for closeDelay seconds before the deactivate
            // set hides.
            yield return new WaitForSeconds(closeDelay);

            MassSetActive(deactivate, false);
        }
        else
        {
            for (int i = 0; i < startState.Length; i++)
            {
                if (deactivate[i] != null)
                {
                    deactivate[i].SetActive(startState[i]);
                }

            }
            
            // When closing, the restored objects reappear first and the activate set hides after
            // the delay.
            yield return new WaitForSeconds(closeDelay);

            MassSetActive(activate, false);
        }
        // The flag flips only after the wait, so a toggle started in the meantime still sees the
        // old state.
        active = !active;
    }

    void SwitchArrows()
    {
        var temp = activate;
        activate = deactivate;
        deactivate = temp;
    }

    void MassSetActive(GameObject[] objects, bool active)
    {
        foreach (GameObject obj in objects)
        {
            if (obj == null)
                continue;

            obj.SetActive(active);
        }
    }

    IEnumerator DelayedOpenCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        Open();
    }
}
