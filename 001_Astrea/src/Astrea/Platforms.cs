/*
 * Keeps a single Platforms object alive across scene loads, reachable through the static Instance,
 * and in Start instantiates the assigned Steam manager. The other platform manager fields are held
 * but not instantiated here.
 */
using UnityEngine;

namespace Astrea
{
    public class Platforms : MonoBehaviour
    {
        [SerializeField] private SteamManager steamManager;
        [SerializeField] private EpicGamesManager epicGamesManager;
        [SerializeField] private GOGManager gogManager;
        [SerializeField] private NoneManager noneManager;
        [SerializeField] private XboxManager xboxManager;
        [SerializeField] private AndroidManager androidManager;
        [SerializeField] private IOSManager iOSManager;
        public static Platforms Instance;

        private void Awake()
        {
            // A later copy finds Instance already set and destroys its own object.
            if (Instance)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }
        private void Start()
        {
           Instantiate(steamManager);
        }
    }
}
