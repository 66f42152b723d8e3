/*
 * A serializable pair that maps a preview mode to its localization title ID.
 */
using System;
using UnityEngine;

namespace Astrea
{
	[Serializable]
    public class CompanionPreviewTypeTitle
    {
        public CompanionPreviewType companionPreviewType;
        public string titleID;
    }
}
