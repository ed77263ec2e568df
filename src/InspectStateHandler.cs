/*
 * Moves the inspect camera, handle and robot view into a temporary transform hierarchy and puts
 * them back later. SetCamera saves the positions and parents that ResetCamera reads back, so it
 * must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class InspectStateHandler
{
    [SerializeField, Space(7)] private Camera inspectCamera;
    [SerializeField] private GameObject handle;

    [SerializeField] private GameObject cameraParent;
    [SerializeField] private GameObject robotView;

    private Transform handleParent;
    private Transform robotViewParent;

    [SerializeField] private UIAnimationStates overview;
    [SerializeField] private UIAnimationStates create;

    private void SetCamera()
    {
        handlePosition = handle.transform.position;
        cameraPosition = inspectCamera.transform.position;

        robotViewParent = robotView.transform.parent;
        handleParent = handle.transform.parent;

        handle.transform.parent = inspectCamera.transform;
        robotView.transform.parent = cameraParent.transform;

        // The camera is parented last, so it follows any later move or rotation of the robot view.
        inspectCamera.transform.parent = robotView.transform;
    }

    private void ResetCamera()
    {
        handle.transform.position = handlePosition;
        handle.transform.parent = handleParent;

        // The camera goes back under cameraParent rather than a saved parent, and its saved world
        // position is applied only after the reparenting.
        inspectCamera.transform.parent = cameraParent.transform;
        robotView.transform.parent = robotViewParent;

        inspectCamera.transform.position = cameraPosition;
    }

    private IEnumerator ReturnCamera()
    {
        yield return null;
    }
}
