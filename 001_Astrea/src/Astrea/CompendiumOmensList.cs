/*
 * Asset holding one character's blessing omens in three groups (star, black hole, events), each
 * with an optional list that sets its display order. GetAllBlessings concatenates the groups in
 * that fixed order. Within a group, entries named in the order list come first, in that list's
 * order. The rest of the group follows in stored order. Order-list entries missing from their
 * group are dropped. The tier fields are serialized but not read here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
	[CreateAssetMenu(fileName = "CompendiumOmensList", menuName = "Data/Compendium/Omens System/Omen Data/Omens List")]
	public class CompendiumOmensList : ScriptableObject
	{
		[Header("Character")]
		[SerializeField]
		private Character character;
		public Character Character { get { return character; } }
		[Header("Tiers")]
        [SerializeField]
        private OmenTier commonTier;
        [SerializeField]
        private OmenTier bossTier;
        [SerializeField]
        private OmenTier eventTier;

        [Header("Blessings")]
        [SerializeField]
        private List<OmenData> starBlessings = new List<OmenData>();
        [SerializeField]
        private List<OmenData> blackHoleBlessings = new List<OmenData>();
		[SerializeField]
		private List<OmenData> events = new List<OmenData>();
        [Header("BlessingsOrder")]
        [SerializeField]
        private List<OmenData> starBlessingsOrder = new List<OmenData>();
        [SerializeField]
        private List<OmenData> blackHoleBlessingsOrder = new List<OmenData>();
        [SerializeField]
        private List<OmenData> eventsOrder = new List<OmenData>();

        /// <summary>
        /// Example: starBlessings [A,B,C] with starBlessingsOrder [C,X,A] gives C, A, B. X is
        /// skipped because it is not in the group. An entry repeated in the order list is added
        /// once per repeat. Each Contains call is a linear scan, so the cost grows with group size
        /// times order-list size.
        /// </summary>
        public List<OmenData> GetAllBlessings()
        {
            List<OmenData> blessings = new List<OmenData>();
			for (int i = 0; i < starBlessingsOrder.Count; i++) {
                if (starBlessings.Contains(starBlessingsOrder[i])) {
                    blessings.Add(starBlessingsOrder[i]);
                }
            }
			for (int i = 0; i < starBlessings.Count; i++) {
                if (!starBlessingsOrder.Contains(starBlessings[i])) {
                    blessings.Add(starBlessings[i]);
                }
            }
            for (int i = 0; i < blackHoleBlessingsOrder.Count; i++) {
                if (blackHoleBlessings.Contains(blackHoleBlessingsOrder[i])) {
                    blessings.Add(blackHoleBlessingsOrder[i]);
                }
            }
            for (int i = 0; i < blackHoleBlessings.Count; i++) {
                if (!blackHoleBlessingsOrder.Contains(blackHoleBlessings[i])) {
                    blessings.Add(blackHoleBlessings[i]);
                }
            }
            for (int i = 0; i < eventsOrder.Count; i++) {
                if (events.Contains(eventsOrder[i])) {
                    blessings.Add(eventsOrder[i]);
                }
            }
            for (int i = 0; i < events.Count; i++) {
                 if (!eventsOrder.Contains(events[i])) {
                    blessings.Add(events[i]);
                }
            }
            return blessings;
        }

        /// <summary>
        /// Raw sum of the three group sizes. It equals GetAllBlessings().Count only when neither a
        /// group nor its order list contains duplicates.
        /// </summary>
        public int GetBlessingsCount()
        {
            int count = starBlessings.Count
                        + blackHoleBlessings.Count
                        + events.Count;

            return count;
        }
    }
}
