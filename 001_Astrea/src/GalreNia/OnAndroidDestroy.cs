/*
 * A MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using DG.Tweening;
using UnityEngine;

namespace GalreNia
{
    public class OnAndroidDestroy : MonoBehaviour
    {
        

    }

}
