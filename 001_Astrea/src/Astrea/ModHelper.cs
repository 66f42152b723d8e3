/*
 * Collects modded battle actions and loads sprites embedded in mod assemblies. CreateBattleAction
 * sets up each action and queues it. Initialize then appends the whole queue to the shared
 * battleActionsList, so only actions created before that call reach the list.
 */
using Astrea.BattleActions;
using System.Collections.Generic;
using Astrea.GameElements;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Astrea
{
    public class ModHelper : ReferenceSingleton<ModHelper>
    {
        private List<BattleAction> battleActionsMod = new List<BattleAction>();

        [SerializeField] DiceActionLogicsList diceActionLogicsList;
        [SerializeField] BattleActionsList battleActionsList;

        public DiceActionLogicsList DiceActionLogicsList => diceActionLogicsList;

        public BattleActionsList BattleActionsList => battleActionsList;

        public void CreateBattleAction(BattleAction battleAction) 
        {
            battleAction.SetupModdedBattleAction();
            battleActionsMod.Add(battleAction);
        }

        public void Initialize()
        {
            battleActionsList.battleActions.AddRange(battleActionsMod);
        }

        /// <summary>
        /// Reads the embedded resource named AssemblyName.Resources.spriteName (assembly MyMod with
        /// sprite Icon.png gives MyMod.Resources.Icon.png) in 16 KB chunks. LoadImage decodes the
        /// bytes and resizes the 1x1 placeholder texture, and the result is wrapped in a full-size
        /// sprite with a centred pivot. Any exception returns null, including the one raised when a
        /// missing resource yields a null stream.
        /// </summary>
        public Sprite GetModSprite(Assembly assembly, string spriteName)
        {
            try
            {
                string pathToSprite = assembly.GetName().Name + ".Resources." + spriteName;
                using (Stream stream = assembly.GetManifestResourceStream(pathToSprite))
                {
                    byte[] data = new byte[0x4000];

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        int read;
                        while ((read = stream.Read(data, 0, data.Length)) > 0)
                        {
                            memoryStream.Write(data, 0, read);
                        }
                        data = memoryStream.ToArray();
                    }
                    Texture2D assetTexture = new Texture2D(1, 1);
                    ImageConversion.LoadImage(assetTexture, data);
                    return Sprite.Create(assetTexture, new Rect(0f, 0f, assetTexture.width, assetTexture.height), Vector2.one * 0.5f);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
