/*
 * On Awake, sets the death effect material's _RedMultiply to 3.
 */
using UnityEngine;

public class ShaderEnemyDieAdapter : MonoBehaviour
{

    [SerializeField] private MeshRenderer dieGalaxy;

    void Awake()
    {
        dieGalaxy.material.SetInt("_RedMultiply", 3);
    }
}
