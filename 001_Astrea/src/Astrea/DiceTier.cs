/*
 * Holds the settings of one dice tier as a ScriptableObject asset: icon, name suffix, tier flags,
 * 2D and 3D visuals, color, localization ID, reward, sound and preview data. Designers fill the
 * serialized fields in the inspector, and the rest of the game only reads them through getters,
 * since no member here writes a field. The enable flags drive NaughtyAttributes ShowIf, which only
 * hides the paired field in the inspector. The getters return the paired value whatever the flag,
 * so callers check the exposed flags themselves.
 */
using FMODUnity;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
	[CreateAssetMenu(fileName = "DiceTier", menuName = "Data/Battle/Dice System/DiceTier")]
	public class DiceTier : ScriptableObject
	{
		/// <summary>
		/// Only toggles inspector visibility of tierIcon; TierIcon returns the sprite even when
		/// this is false, and no getter exposes the flag.
		/// </summary>
		[Header("Tier Icon")]
		[SerializeField]
		private bool enableTierIcon;
		[SerializeField]
		[ShowIf("enableTierIcon")]
		private Sprite tierIcon;

		/// <summary>
		/// Count of "+" characters that GetDiceNameWithStars appends.
		/// </summary>
		[Header("Dice Name")]
		[SerializeField]
		private int diceNameStarAmount;
		
		[SerializeField]
		private bool addDiceStringToTheEndOfName;

		[SerializeField]
		private bool sentinel;

		[SerializeField]
		private bool enemy;

		[Header("2D")]
		[SerializeField]
		private Sprite doubleActionFramSprite;

		[Header("3D")]
		[SerializeField]
		private Mesh diceMesh;
		[SerializeField]
		private GameObject dice3DPrefab;

		[Header("3D Dice Trail")]
		[SerializeField]
		private GameObject diceTrailPrefab;

		[Header("Misc")]
		[SerializeField]
		private Color diceColor;
		[SerializeField]
		private string diceTierID;
		[SerializeField]
		private bool enableDiceRewardBackgroundColor;
		[SerializeField]
		[ShowIf("enableDiceRewardBackgroundColor")]
		private Color diceRewardBackgroundColor;

		[Header("Reward")]
		[SerializeField]
		private bool enableRewardPrefab;
		[SerializeField]
		[ShowIf("enableRewardPrefab")]
		private GameObject rewardPrefab;
		[SerializeField]
		private bool enableCustomGainDiceSFX;
		[SerializeField]
		[ShowIf("enableCustomGainDiceSFX")]
		private EventReference gainDiceSFX;

		[Header("Preview")]
		[SerializeField]
		private Sprite backgroundSprite;
		[SerializeField]
		private bool enableCardDetailPrefab;
		[SerializeField]
		[ShowIf("enableCardDetailPrefab")]
		private GameObject cardDetailPrefab;

		#region Tier Icon
		public Sprite TierIcon
		{
			get
			{
				return tierIcon;
			}
		}
		#endregion

		#region Dice Name
		/// <summary>
		/// Appends one "+" per unit of diceNameStarAmount, so "Boost" with an amount of 2 becomes
		/// "Boost++"; an amount of zero or below leaves the name unchanged. Only the local copy of
		/// the string changes.
		/// </summary>
		public string GetDiceNameWithStars(string diceName)
		{
			for (int i = 0; i < diceNameStarAmount; i++)
			{
				diceName += "+";
			}

			return diceName;
		}

		public bool AddDiceStringToTheEndOfName
		{
			get
			{
				return addDiceStringToTheEndOfName;
			}
		}
		
		public bool Sentinel
		{
			get
			{
				return sentinel;
			}
		}

		public bool Enemy
		{
			get
			{
				return enemy;
			}
		}
		#endregion

		#region 2D
		public Sprite DoubleActionFrameSprite
		{
			get
			{
				return doubleActionFramSprite;
			}
		}
		#endregion

		#region 3D
		public Mesh DiceMesh
		{
			get
			{
				return diceMesh;
			}
		}

		public GameObject Dice3DPrefab
		{
			get
			{
				return dice3DPrefab;
			}
		}
		#endregion

		#region 3D Dice Trail
		public GameObject DiceTrailPrefab
		{
			get
			{
				return diceTrailPrefab;
			}
		}
		#endregion

		#region Misc
		public Color DiceColor
		{
			get
			{
				return diceColor;
			}
		}

		public string DiceTierID
		{
			get
			{
				return diceTierID;
			}
		}

		/// <summary>
		/// Uses diceTierID as the key for the shared LocalizationManager instance.
		/// </summary>
		public string GetLocalizedDiceTier()
		{
			return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(DiceTierID);
		}

		/// <summary>
		/// Derived key made by appending "Die" to the tier ID, so an ID of "Gold" gives "GoldDie";
		/// GetLocalizedDiceTierWithDie looks it up.
		/// </summary>
		private string DiceTierIDWithDie
		{
			get
			{
				return diceTierID + "Die";
			}
		}

		public string GetLocalizedDiceTierWithDie()
		{
			return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(DiceTierIDWithDie);
		}

		/// <summary>
		/// Returned whether or not enableDiceRewardBackgroundColor is set; no getter exposes that
		/// flag.
		/// </summary>
		public Color DiceRewardBackgroundColor
		{
			get
			{
				return diceRewardBackgroundColor;
			}
		}
		#endregion

		#region Reward
		public GameObject RewardPrefab
		{
			get
			{
				return rewardPrefab;
			}
		}

		public bool EnableCustomGainDiceSFX
		{
			get
			{
				return enableCustomGainDiceSFX;
			}
		}

		public EventReference GainDiceSFX
		{
			get
			{
				return gainDiceSFX;
			}
		}
		#endregion

		#region Preview
		public Sprite BackgroundSprite
		{
			get
			{
				return backgroundSprite;
			}
		}

		public bool EnableCardDetailPrefab
		{
			get
			{
				return enableCardDetailPrefab;
			}
		}

		public GameObject CardDetailPrefab
		{
			get
			{
				return cardDetailPrefab;
			}
		}
		#endregion
	}
}
