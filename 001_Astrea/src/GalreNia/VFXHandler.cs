/*
 * Hands out visual-effect objects from PoolHandler by prefab name; on a miss it registers a pool
 * from the prefab and asks once more. GetVFX returns the instance whatever the disabled flag says,
 * while SpawnVFX returns nothing and does nothing at all when effects are disabled. A separate
 * VFXHolder list pairs an owner and an Effect with a live instance; callers add to it and look
 * entries up, and StoreAllVFX sends every listed instance back to the pool. The disabled flag
 * starts from the inspector, and Start replaces it with the saved setting when one exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Astrea;
namespace GalreNia
{
    public class VFXHandler:ReferenceSingleton<VFXHandler>
    {
        //!+Save System
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;
        //!-Save System
        [SerializeField] private bool VFXDisabled=false;
        public void SetVFXDisabled(bool value){VFXDisabled=value;}
        public bool IsVFXEnabled(){return !VFXDisabled;}

        //VFX List
        private List<VFXHolder> VFXHolders=new List<VFXHolder>();
        /// <summary>
        /// Returns the live list, not a copy, so changes made through it affect every lookup.
        /// </summary>
        public List<VFXHolder> GetVFXHolders(){return VFXHolders;}
        /// <summary>
        /// There is no duplicate check: adding the same owner and effect twice leaves two holders,
        /// and lookups find the earlier one.
        /// </summary>
        public void AddToVFXHolders(VFXHolder VFXHolder){VFXHolders.Add(VFXHolder);}
        protected void Start() {
            // Without a saved key, the inspector value is kept.
            if(saveSystem.HasDisableVFXSettingSaveKey())SetVFXDisabled(saveSystem.LoadDisableVFXSetting());
        }

        //Gets VFxHolder from VFXHolders and Removes it from the list
        public VFXHolder GetVFXInstanceFromVFXHoldersAndRemoveItFromList(GameObject VFXOwner, Effect effectVFX){
                // A linear search for the first holder whose owner and effect both equal the
                // arguments; only that holder is removed. It returns null and leaves the list
                // unchanged when nothing matches.
                VFXHolder VFXHolderFound=null;
                //Gets the VFXHolder
                for (int i = 0; i < VFXHolders.Count; i++)
                {
                    VFXHolder dummyVFXHolder= VFXHolders[i] as VFXHolder;
                    if(dummyVFXHolder.VFXOwner==VFXOwner && dummyVFXHolder.effectVFX==effectVFX){VFXHolderFound=dummyVFXHolder;break;}
                    
                }
                //Removes it from the list
                if(VFXHolderFound!=null){VFXHolders.Remove(VFXHolderFound);}
            return VFXHolderFound;
        }
        //Gets VFxHolder from VFXHolders
        public VFXHolder GetVFXInstanceFromVFXHolders(GameObject VFXOwner, Effect effectVFX){
                // The same first-match search, but the list is left as it is.
                VFXHolder VFXHolderFound=null;
                for (int i = 0; i < VFXHolders.Count; i++)
                {
                    VFXHolder dummyVFXHolder= VFXHolders[i] as VFXHolder;
                    if(dummyVFXHolder.VFXOwner==VFXOwner && dummyVFXHolder.effectVFX==effectVFX){VFXHolderFound=dummyVFXHolder;break;}
                    
                }
            return VFXHolderFound;
        }
        #region GetVFX
        /// <summary>
        /// Pools are keyed by the prefab's name, so two prefabs with the same name share one pool.
        /// </summary>
        public GameObject GetVFX(GameObject vfxPrefab,float storeDelay=0){
            GameObject VFX=null;
            VFX=GetVFXFromPool(vfxPrefab.name,storeDelay: storeDelay);
            //If VFX is not found add the pool
            if (VFX==null)
            {
                // A null result is read as meaning no pool exists for this name yet, so a pool is
                // added from the prefab before the one retry.
                ReferenceSingleton<PoolHandler>.Instance.AddPool(vfxPrefab);
                //Then get it again
                VFX=GetVFXFromPool(vfxPrefab.name,storeDelay: storeDelay);
            }
            return VFX;
        }
        public GameObject GetVFX(GameObject vfxPrefab, Vector3 position,Transform parent,float storeDelay=0){
            GameObject VFX=null;
            VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);

            //If VFX is not found add the pool
            if (VFX==null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(vfxPrefab);
                //Then get it again
                VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);
            }
            // Parented after it has been placed; SetParent keeps the world position by default, so
            // the position argument stays in world space.
            VFX.transform.SetParent(parent);
            return VFX;
        }
        public GameObject GetVFX(GameObject vfxPrefab, Vector3 position, float storeDelay=0){
            GameObject VFX=null;
            VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);

            //If VFX is not found add the pool
            if (VFX==null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(vfxPrefab);
                //Then get it again
                VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);
            }
            return VFX;
        }
        #endregion
        #region SpawnVFX
        /// <summary>
        /// Fire-and-forget: the instance is not returned and not added to the holder list, so
        /// StoreAllVFX does not cover it.
        /// </summary>
        public void SpawnVFX(GameObject vfxPrefab, Vector3 position,float storeDelay=0){
            //if vfxDisabled don't spawn
            if(VFXDisabled)return;

            GameObject VFX=null;
            VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);

            //If VFX is not found add the pool
            if (VFX==null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(vfxPrefab);
                //Then get it again
                VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);
            }
        }
        public void SpawnVFX(GameObject vfxPrefab,float storeDelay=0){
            //if vfxDisabled don't spawn
            if(VFXDisabled)return;

            GameObject VFX=null;
            VFX=GetVFXFromPool(vfxPrefab.name,storeDelay: storeDelay);
            //If VFX is not found add the pool
            if (VFX==null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(vfxPrefab);
                //Then get it again
                VFX=GetVFXFromPool(vfxPrefab.name,storeDelay: storeDelay);
            }
        }
        public void SpawnVFX(GameObject vfxPrefab, Vector3 position, Transform parent,float storeDelay=0){
            //if vfxDisabled don't spawn
            if(VFXDisabled)return;

            GameObject VFX=null;
            VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);


            //If VFX is not found add the pool
            if (VFX==null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(vfxPrefab);
                //Then get it again
                VFX=GetVFXFromPool(vfxPrefab.name,position ,storeDelay);
            }
            VFX.transform.SetParent(parent);
            }
        #endregion
        /// <summary>
        /// A positive delay is forwarded and zero or less uses the overload without it. For
        /// example, 0.5 passes storeDelay 0.5, while 0 calls GetObject(name).
        /// </summary>
        private GameObject GetVFXFromPool(string vfxPrefabName,float storeDelay=0){
            if(storeDelay>0) return ReferenceSingleton<PoolHandler>.Instance.GetObject(vfxPrefabName,storeDelay: storeDelay);
            else return ReferenceSingleton<PoolHandler>.Instance.GetObject(vfxPrefabName);
        }
        private GameObject GetVFXFromPool(string vfxPrefabName, Vector3 position ,float storeDelay=0){
            if(storeDelay>0) return ReferenceSingleton<PoolHandler>.Instance.GetObject(vfxPrefabName,position,storeDelay: storeDelay);
            else return ReferenceSingleton<PoolHandler>.Instance.GetObject(vfxPrefabName,position);
        }

        /// <summary>
        /// A true value disables spawning; nothing is written to the save system here.
        /// </summary>
        public void OnDisableVFXToggle(bool value){
            SetVFXDisabled(value);
        }
        /// <summary>
        /// Stores every listed instance, then empties the list; holders already taken out by the
        /// lookup-and-remove method are not touched.
        /// </summary>
        public void StoreAllVFX(){
            for (int i = 0; i < VFXHolders.Count; i++)
            {
              ReferenceSingleton<PoolHandler>.Instance.StoreObject(VFXHolders[i].VFXInstance);
            }
            VFXHolders.Clear();
        }

    }
    /// <summary>
    /// A plain record that ties an owner and an Effect, the lookup key, to one effect instance.
    /// </summary>
    public class VFXHolder{
        
        public GameObject VFXOwner;
        public Effect effectVFX;
        public GameObject VFXInstance;

        public VFXHolder(GameObject VFXOwner, Effect effectVFX, GameObject VFXInstance) {
            this.VFXOwner = VFXOwner;
            this.effectVFX = effectVFX;
            this.VFXInstance = VFXInstance;
        }
    }
}
