using UnityEngine;

namespace Astrea
{
	/// <summary>
	/// Un turno de la batalla.
	/// </summary>
	public class Turn : ScriptableObject
	{
		[Header("Event")]
		[SerializeField] private GalreNia.Events.StringEvent OnTurnChange;
		[SerializeField] private string turnName;
		[SerializeField] private GalreNia.Events.VoidEvent OnStartTurnEvent;

		[Header("Turn Panel")]
		[SerializeField] private TurnPanelStatesData turnPanelStatesData;

		/// <summary>
		/// Se llama cuando empieza el turno.
		/// </summary>
		public virtual void OnStartTurn()
		{
			// Turns without an assigned start event still start.
			OnStartTurnEvent?.Raise();
			Debug.Log("On Start Turn: " + name);
			SetTurnName();
		}

		/// <summary>
		/// Se llama cuando termina el turno.
		/// </summary>
		public virtual void OnEndTurn()
		{
		}

		public void SetTurnName()
		{
			// An empty name raises no turn-change event. OnTurnChange must be assigned whenever a
			// name is set.
			if (turnName != "")
			{
				OnTurnChange.Raise(turnName);
			}
		}

		public TurnPanelStatesData TurnPanelStatesData => turnPanelStatesData;
	}
}
