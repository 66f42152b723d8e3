using UnityEngine;

public class MitemexShaderReferenceManager : MonoBehaviour
{
    [SerializeField] private Material outlineShader;
    [SerializeField] private Material blurShader;

    private static MitemexShaderReferenceManager instance;

    private void Awake()
    {
        // If the instance is null, set it to this instance.   
        if (instance == null)
        {
            instance = this;
        }
        // If the instance is not null, destroy this instance.
        else if (instance != this)
        {
            Destroy(gameObject);
            // Return so the duplicate being destroyed is never marked to persist across scene
            // loads.
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public static Material GetOutlineShader()
    {
        // Null until an instance has run Awake, so callers must handle a null material.
        if (instance == null)
        {
            return null;
        }
        return instance.outlineShader;
    }

    public static Material GetBlurShader()
    {
        if (instance == null)
        {
            return null;
        }
        return instance.blurShader;
    }
}
