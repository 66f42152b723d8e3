/*
 * Declares an AdjustCamera subclass that adds no members or behavior of its own.
 */
using UnityEngine;

using GalreNia.Singletons;
using GalreNia.SceneManagement;
using GalreNia.CustomEvents.LongEvents;
using GalreNia.Variables;

public class AdjustCameraBootstrap : AdjustCamera
{
    
}
