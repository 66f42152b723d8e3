/*
 * Extends AdjustCamera with an inspector-assigned array of CameraReference entries and a static
 * Instance field shared by every instance of the class.
 */
using UnityEngine;

using GalreNia.Variables;
using GalreNia.Extensions;
using GalreNia.Types;
using GalreNia.CustomEvents.LongEvents;
using GalreNia.SceneManagement;

public class AdjustCameraNonBootstrapScenes : AdjustCamera
{
    [SerializeField] private CameraReference[] references;
    public static AdjustCameraNonBootstrapScenes Instance;
}
