/*
 * A ScriptableObject holding the player's dice pool as a list of InventoryItem slots, each slot
 * pairing a die with a count. A run reset clears the list. When enableCurrentCharacter is set, the
 * reset then fills the list from a saved mod starter set or from the character's default dice.
 * Queries expand slots by count or filter them by tier, name or play flag, and many mutators then
 * raise OnDicePoolChange with the new total as text. Several methods cast every die to PlayerDice,
 * so those methods need every slot to hold one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;

namespace Astrea
{
	[CreateAssetMenu(menuName = "Data/Battle/Dice System/Player Dice Inventory Data")]
	public class PlayerDiceInventoryData : ScriptableObject
	{
		#region Fields
		[Header("NameID")]
		[SerializeField] private string poolNameID = null;

		[Header("Character")]
		[SerializeField] private bool enableCurrentCharacter = false;

		[Header("Runtime Inventory Items")]
		[HorizontalLine( 2f, EColor.Black )]
		[SerializeField] protected List<InventoryItem> inventoryItems = new List<InventoryItem>();

		[Header("Events")]
		[HorizontalLine( 2f, EColor.Black )]
		[SerializeField] private StringEvent OnDicePoolChange = null;
		/// <summary>
		/// Raised only by SetInventoryItems, as the variant of the count update without a shake.
		/// </summary>
		[SerializeField] private StringEvent OnDicePoolChangeNoShake = null;
		#endregion
		#region Properties
		public string PoolNameID
		{
			get { return this.poolNameID; }
		}

		private Character currentCharacter
		{
			get{ return AssetsReference.Instance.PlayerRunData.CurrentCharacter; }
		}

		private List<InventoryItem> DefaultInventoryItems
		{
			// Builds a new empty list on each read when the character is disabled.
			get { return this.enableCurrentCharacter ? this.currentCharacter.CharacterDice.DefaultInventoryItems : new List<InventoryItem>() ; }
		}

		public List<InventoryItem> InventoryItems
		{
			get{ return this.inventoryItems; }
		}

		public StringEvent _OnDicePoolChange
		{
			set{ this.OnDicePoolChange = value; }
		}

		public StringEvent _OnDicePoolChangeNoShake
		{
			set{ this.OnDicePoolChangeNoShake = value; }
		}
		#endregion

		[Button()]
		public void OnResetToStartRunState( bool dailyRun = false )
		{
			this.inventoryItems.Clear();

			if( this.enableCurrentCharacter )
				this.LoadInventory( dailyRun );

			this.UpdateDicePoolText();
		}

		private void LoadInventory( bool dailyRun )
		{
			// A daily run always uses the character's default set and skips any saved choice.
			if( dailyRun )
			{
				this.LoadDefaultInventory();
				return;
			}

			SaveSystem.ModStarterDiceSetSave modStarterDiceSet = new SaveSystem.ModStarterDiceSetSave();
			CharacterDice.ModStarterDiceSetsInfo modStarterDiceSetInfo = null;

			// The saved choice is keyed by character name. It is matched against the character's
			// custom lists by PublishedId and then by SetId. A missing key, an unknown PublishedId
			// or an unknown SetId each fall back to the defaults.
			if( AssetsReference.Instance.SaveSystem.HasModStarterDiceSetBattleSaveKey( this.currentCharacter.CharacterName ) )
			{
				modStarterDiceSet = AssetsReference.Instance.SaveSystem.LoadModStarterDiceSetBattle( this.currentCharacter.CharacterName );
				modStarterDiceSetInfo = this.currentCharacter.CharacterDice.CustomInventoryItemsList.Find( a => a.PublishedId == modStarterDiceSet.PublishedId );
			}

			if( modStarterDiceSetInfo == null )
			{
				this.LoadDefaultInventory();
				return;
			}

			CharacterDice.StarterDiceSetInfo starterDiceSetInfo = modStarterDiceSetInfo.StarterDiceSetInfosList.Find( a => a.SetId == modStarterDiceSet.SetId );

			if( starterDiceSetInfo == null )
			{
				this.LoadDefaultInventory();
				return;
			}

			List<InventoryItem> inventoryItems = starterDiceSetInfo.inventoryItemList;
			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				// Slots without a die are skipped. New slots are built, so later count changes
				// leave the starter set's own list untouched.
				if( inventoryItems[i].dice != null )
				{
					this.inventoryItems.Add( new InventoryItem( inventoryItems[i].dice, inventoryItems[i].amount ) );
				}
			}
		}

		private void LoadDefaultInventory()
		{
			for ( int i = 0; i < this.DefaultInventoryItems.Count; i++)
			{
				this.inventoryItems.Add( new InventoryItem( this.DefaultInventoryItems[i].dice, this.DefaultInventoryItems[i].amount ) );
			}
		}

		public void OnReset()
		{
			this.UpdateDicePoolText();
		}

		public void RemoveAllStatusDice()
		{
			// Iterates backward, so removing an entry does not shift the ones still to be visited.
			for( int i = this.inventoryItems.Count - 1; i > -1; i-- )
			{
				// Dice in the hex tier are the ones removed here.
				if( this.inventoryItems[ i ].dice.DiceTier == AssetsReference.Instance.HexDieTier )
				{
					this.inventoryItems.Remove( this.inventoryItems[ i ] );
				}
			}

			this.UpdateDicePoolText();
		}

		public void RemoveAllButDice( Dice dice )
		{
			for( int i = this.inventoryItems.Count - 1; i > -1; i-- )
			{
				if( this.inventoryItems[ i ].dice != dice )
				{
					this.inventoryItems.Remove( this.inventoryItems[ i ] );
				}
			}

			this.UpdateDicePoolText();
		}

		public void RemoveAllJustPlayedDice()
		{
			for( int i = this.inventoryItems.Count - 1; i > -1; i-- )
			{
				// The cast requires every slot to hold a PlayerDice.
				if( ( ( PlayerDice )this.inventoryItems[ i ].dice ).DiceJustPlayed )
				{
					this.inventoryItems.Remove( this.inventoryItems[ i ] );
				}
			}

			this.UpdateDicePoolText();
		}

		/// <summary>
		/// Unlike the other removal methods, this one raises no pool event.
		/// </summary>
		public void RemoveAfterBattleDice()
		{
			for( int i = this.inventoryItems.Count - 1; i > -1; i-- )
			{
				if( this.inventoryItems[ i ].dice.RemoveAfterBattle )
				{
					this.inventoryItems.Remove( this.inventoryItems[ i ] );
				}
			}
		}

		public void UpdateDicePoolText()
		{
			// Reports the summed count of all slots, not the number of slots.
			if( this.OnDicePoolChange )
				this.OnDicePoolChange.Raise( this.GetDicesAmount().ToString()  );
		}

		public bool HasDice( Dice dice )
		{
			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				if( this.inventoryItems[ i ].dice == dice )
				{
					return true;
				}
			}

			return false;
		}

		public List<Dice> GetAllDices()
		{
			// Each die is repeated once per count. For example, slots A×2 and B×1 give [A, A, B].
			List<Dice> dices = new List<Dice>();

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				for (int j = 0; j < inventoryItems[i].amount; j++)
				{
					dices.Add( inventoryItems[i].dice );
				}
			}

			return dices;
		}

		public List<InventoryItem> GetAllInventoryItemsButJustPlayed()
		{
			// Returns the same slot objects rather than copies, so changing them changes the pool.
			List<InventoryItem> inventoryItems = new List<InventoryItem>();

			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				if( ! ( ( PlayerDice )this.inventoryItems[i].dice ).DiceJustPlayed )
					inventoryItems.Add( this.inventoryItems[i] );
			}

			return inventoryItems;
		}

		public List<Dice> GetAllDiceFromSpecificTier( DiceTier diceTier, bool usedForDraw = true )
		{
			List<Dice> dices = new List<Dice>();

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				for (int j = 0; j < inventoryItem.amount; j++)
				{
					// The tier check runs once per count, so a matching slot of 3 adds three
					// entries.
					if( inventoryItem.dice.DiceTier == diceTier )
						dices.Add( inventoryItem.dice );
				}
			}

			if( usedForDraw )
			{
				// For a draw, if the battle's late current action instance is a die whose original
				// is a just-played PlayerDice, one copy of it is left out. For example, A×3 with A
				// just played yields two A. List.Remove takes out only the first occurrence.
				if( BattleHandler.Instance.LateCurrentActionInstance is DiceInstance )
				{
					DiceInstance diceInstance = BattleHandler.Instance.LateCurrentActionInstance as DiceInstance;
					if( diceInstance.OriginalDice is PlayerDice && ( diceInstance.OriginalDice as PlayerDice ).DiceJustPlayed )
						dices.Remove( diceInstance.OriginalDice );
				}
			}

			return dices;
		}

		public List<Dice> GetAllDiceExceptSpecificTier( DiceTier diceTier, bool usedForDraw = true )
		{
			List<Dice> dices = new List<Dice>();

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				for (int j = 0; j < inventoryItem.amount; j++)
				{
					if( inventoryItem.dice.DiceTier != diceTier )
						dices.Add( inventoryItem.dice );
				}
			}

			// Applies the same exclusion of a just-played die as GetAllDiceFromSpecificTier.
			if( usedForDraw )
			{
				if( BattleHandler.Instance.LateCurrentActionInstance is DiceInstance )
				{
					DiceInstance diceInstance = BattleHandler.Instance.LateCurrentActionInstance as DiceInstance;
					if( diceInstance.OriginalDice is PlayerDice && ( diceInstance.OriginalDice as PlayerDice ).DiceJustPlayed )
						dices.Remove( diceInstance.OriginalDice );
				}
			}

			return dices;
		}

		public List<InventoryItem> GetAllInventoryItemDiceFromSpecificTier( DiceTier diceTier )
		{
			List<InventoryItem> inventoryItems = new List<InventoryItem>();

			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = this.inventoryItems[i];

				if( inventoryItem.dice.DiceTier == diceTier )
					inventoryItems.Add( new InventoryItem( inventoryItem.dice, inventoryItem.amount ) );
			}

			return inventoryItems;
		}

		public int GetDiceAmountFromSpecificTier( DiceTier diceTier )
		{
			int dicesAmount = 0;

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				if( inventoryItem.dice.DiceTier == diceTier )
					dicesAmount += inventoryItem.amount;
			}

			return dicesAmount;
		}

		public int GetDiceAmountExceptSpecificTier( DiceTier diceTier )
		{
			int dicesAmount = 0;

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				if( inventoryItem.dice.DiceTier != diceTier )
					dicesAmount += inventoryItem.amount;
			}

			return dicesAmount;
		}

		public List<Dice> GetSpecificDice( string diceName )
		{
			List<Dice> dices = new List<Dice>();

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				for (int j = 0; j < inventoryItem.amount; j++)
				{
					// An exact match that ignores case. "red die" matches "Red Die".
					if( inventoryItem.dice.DiceName.ToLower() == diceName.ToLower() )
						dices.Add( inventoryItem.dice );
				}
			}

			return dices;
		}

		public List<Dice> GetSpecificDiceType( string diceName )
		{
			List<Dice> dices = new List<Dice>();

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				for (int j = 0; j < inventoryItem.amount; j++)
				{
					// A substring match that ignores case. "red" matches both "Red Die" and
					// "Shred".
					if( inventoryItem.dice.DiceName.ToLower().Contains( diceName.ToLower() ) )
						dices.Add( inventoryItem.dice );
				}
			}

			return dices;
		}

		public int GetSpecificDiceAmount( string diceName )
		{
			int dicesAmount = 0;

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				if( inventoryItem.dice.DiceName.ToLower() == diceName.ToLower() )
					dicesAmount += inventoryItem.amount;
			}

			return dicesAmount;
		}

		public List<Dice> GetAllMagnetizedDice()
		{
			List<Dice> dices = new List<Dice>();

			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				for (int j = 0; j < inventoryItem.amount; j++)
				{
					// The cast requires a PlayerDice. A magnetized slot of 2 adds two entries.
					if( ( ( PlayerDice )inventoryItem.dice ).Magnetized )
						dices.Add( inventoryItem.dice );
				}
			}

			return dices;
		}

		public void ResetAllMagnetizedDice()
		{
			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = inventoryItems[i];

				// Setting the flag once per count leaves the same result as setting it once.
				for (int j = 0; j < inventoryItem.amount; j++)
				{
					( ( PlayerDice )inventoryItem.dice ).Magnetized = false;
				}
			}
		}

		public void ResetAllDiceJustPlayed()
		{
			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				// This method checks the die's type before casting, so non-player dice are
				// skipped.
				if( inventoryItems[i].dice is PlayerDice )
					( ( PlayerDice )inventoryItems[i].dice ).DiceJustPlayed = false;
			}
		}

		public void ClearAllDices( bool ignoreJustPlayedDice = false )
		{
			if( ignoreJustPlayedDice )
			{
				// With the flag set, dice marked just played stay and all others are removed. In
				// both branches the event reports "0", whichever slots remain.
				for (int i = this.inventoryItems.Count - 1; i > -1; i--)
				{
					if( !( ( PlayerDice )this.inventoryItems[i].dice ).DiceJustPlayed )
						this.inventoryItems.Remove( this.inventoryItems[i] );
				}
			}
			else
				this.inventoryItems.Clear();

			if( this.OnDicePoolChange )
				this.OnDicePoolChange.Raise( 0.ToString()  );
		}

		public int GetDicesAmount()
		{
			int dicesAmount = 0;

			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				dicesAmount += this.inventoryItems[ i ].amount;
			}

			return dicesAmount;
		}

		public int GetDicesAmountWithoutDiceJustPlayed()
		{
			int dicesAmount = 0;

			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				if( !( ( PlayerDice )this.inventoryItems[ i ].dice).DiceJustPlayed )
					dicesAmount += this.inventoryItems[ i ].amount;
			}

			return dicesAmount;
		}

		public int GetDiceAmount( Dice dice )
		{
			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				if( dice == this.inventoryItems[ i ].dice )
				{
					return this.inventoryItems[ i ].amount;
				}
			}

			// -1 means no slot holds this die. Only the first matching slot is read.
			return -1;
		}

		public List<DiceTier> GetDifferentDiceTierList()
		{
			List<DiceTier> diceTiers = new List<DiceTier>();

			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				InventoryItem inventoryItem = this.inventoryItems[ i ];
				diceTiers.AddIfNotAlreadyOnList( inventoryItem.dice.DiceTier );
			}

			return diceTiers;
		}

		public void IncreaseDiceAmount( Dice dice, int amount = 1, bool insertAsFirst = false, bool updateDicePoolText = true, bool triggerOnDieAddedToDicePoolEvents = false, Vector2 stellarParadoxSpawnPosition = default( Vector2 ), bool dontTriggerStellarParadox = false )
		{
			// Adds one unit per pass. Each pass bumps every slot already holding the die, or
			// otherwise creates a new slot with a count of 1, at the front or at the end. For
			// example, amount 3 with no slot creates the slot on the first pass and raises it to 3
			// over the next two. The events fire per pass.
			for ( int i = 0; i < amount; i++)
			{
				bool addedAmountInJustOneSlot = false;
				for ( int j = 0; j < this.inventoryItems.Count; j++)
				{
					if( dice == this.inventoryItems[ j ].dice )
					{
						this.UpdateDiceAmount( j, 1, updateDicePoolText );
						addedAmountInJustOneSlot = true;
					}
				}

				if( !addedAmountInJustOneSlot )
				{
					InventoryItem inventoryItem = new InventoryItem( dice, 1 );
					if( insertAsFirst )
					{
						this.inventoryItems.Insert( 0, inventoryItem );
					}
					else
					{
						this.inventoryItems.Add( inventoryItem );
					}
					if( this.OnDicePoolChange && updateDicePoolText )
					{
						this.OnDicePoolChange.Raise( this.GetDicesAmount().ToString() );
					}
				}

				if( triggerOnDieAddedToDicePoolEvents )
				{
					// The omen hooks are null-conditional, so unset actions are skipped.
					ReferenceSingleton<MiscOmensHandler>.Instance.MysticalMagnetOmenData?.Invoke( dice );
					ReferenceSingleton<MiscOmensHandler>.Instance.WealthBoxOmenAction?.Invoke();

					if( !dontTriggerStellarParadox )
					{
						// The Stellar Paradox check receives this pool and the spawn position.
						// dontTriggerStellarParadox suppresses only this check.
						ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.CheckStellarParadoxRunModifierGainAdditionalDiceOnDiceRewardInstance( stellarParadoxSpawnPosition, dice, this );
					}
				}
			}
		}

		public void DecreaseDiceAmount( Dice dice, int amount = 1, bool updateDicePoolText = true )
		{
			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				if( this.inventoryItems[ i ].dice == dice )
				{
					// Only the first slot holding the die changes. The slot is removed only when
					// its count lands exactly on 0.
					this.UpdateDiceAmount( i, -amount, updateDicePoolText );

					if( this.GetDiceAmount( dice ) == 0 )
					{
						this.inventoryItems.Remove( this.inventoryItems[i] );
					}

					return;
				}
			}
		}

		public void DiceForged( DiceInstance diceInstance, Dice newOriginalDice )
		{
			// Hex-tier dice and dice removed after battle keep their pool slot, and only the
			// instance's original die is replaced.
			if( diceInstance.Dice.DiceTier != AssetsReference.Instance.HexDieTier && !diceInstance.Dice.RemoveAfterBattle )
			{
				for( int j = 0; j < diceInstance.OriginalDice.GetDiceFaces( false ).Length; j++ )
				{
					DiceFace newFace = newOriginalDice.GetDiceFaces( false )[ j ];
					DiceFace face = diceInstance.OriginalDice.GetDiceFaces( false )[ j ];
					if( !face.KeepChanges )
					{
						if( face.EnableSecondAction )
							new DiceFace( face.FaceName, face.ActionValue, face.BattleAction, face.SecondActionValue, face.SecondBattleAction );
						else
							new DiceFace( face.FaceName, face.ActionValue, face.BattleAction );
					}
				}

				// The old die loses one count and the forged die is inserted at the front, so it
				// heads the list.
				this.DecreaseDiceAmount( diceInstance.OriginalDice, 1 );
				this.IncreaseDiceAmount( newOriginalDice, 1, true );
			}

			// Carries the remove-after-battle flag over to the forged die.
			if( diceInstance.Dice.RemoveAfterBattle )
				newOriginalDice.RemoveAfterBattle = true;

			diceInstance.SetOriginalDice( newOriginalDice );
			// The counter rises on every call, whichever branch ran.
			AssetsReference.Instance.PlayerRunData.DiceFacesForgedAmount++;
		}

		private void UpdateDiceAmount( int i, int amount, bool updateDicePoolText = true )
		{
			// The index is not checked, so callers must pass a valid slot position.
			this.inventoryItems[ i ].amount += amount;

			if( this.OnDicePoolChange && updateDicePoolText )
				this.OnDicePoolChange.Raise( this.GetDicesAmount().ToString()  );
		}

		/// <summary>
		/// Replaces the pool with copies of the given slots, so the caller's list and its slots
		/// stay separate.
		/// </summary>
		public void SetInventoryItems( List<InventoryItem> inventoryItems )
		{
			this.inventoryItems.Clear();
			for ( int i = 0; i < inventoryItems.Count; i++)
			{
				this.inventoryItems.Add( new InventoryItem( inventoryItems[i].dice, inventoryItems[i].amount ) );
			}

			if( this.OnDicePoolChangeNoShake )
				this.OnDicePoolChangeNoShake.Raise( this.GetDicesAmount().ToString() );
		}

		/// <summary>
		/// True only when every face of every starter-tier die has KeepChanges set. Other tiers are
		/// ignored, and a pool without starter dice returns true.
		/// </summary>
		public bool IsAllStarterDieForgedAllDieFaces()
		{
			for ( int i = 0; i < this.inventoryItems.Count; i++)
			{
				Dice dice = this.inventoryItems[ i ].dice;

				if( dice.DiceTier == AssetsReference.Instance.StarterDieTier)
				{
					for ( int j = 0; j < dice.DiceFaces.Length; j++)
					{
						if( !dice.DiceFaces[ j ].KeepChanges )
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		[Button()]
		public void SortByNameCrescent()
		{
			// Compares the slot's name field, the lowercase space-free form of the die name, not
			// the DiceName itself.
			inventoryItems.Sort( delegate( InventoryItem itemOne, InventoryItem itemTwo ) { return itemOne.name.CompareTo( itemTwo.name ); } );
		}

		[Button()]
		public void SortByNameDecrescent()
		{
			inventoryItems.Sort( delegate( InventoryItem itemOne, InventoryItem itemTwo ) { return itemTwo.name.CompareTo( itemOne.name ); } );
		}

		[Button()]
		public void SortByAmountCrescent()
		{
			inventoryItems.Sort( delegate( InventoryItem itemOne, InventoryItem itemTwo ) { return itemOne.amount.CompareTo( itemTwo.amount ); } );
		}

		[Button()]
		public void SortByAmountDecrescent()
		{
			inventoryItems.Sort( delegate( InventoryItem itemOne, InventoryItem itemTwo ) { return itemTwo.amount.CompareTo( itemOne.amount ); } );
		}
	}

	[Serializable]
	public class InventoryItem
	{
		/// <summary>
		/// Built in the constructor and hidden in the inspector. "Fire Die" becomes "firedie".
		/// </summary>
		[HideInInspector] public string name;

		public Dice dice;
		public int amount;

		public InventoryItem(Dice dice, int amount)
		{
			// Reads DiceName, so the die must not be null.
			this.name = dice.DiceName.ToLower().Replace( " ", "" );
			this.dice = dice;
			this.amount = amount;
		}
	}
}
