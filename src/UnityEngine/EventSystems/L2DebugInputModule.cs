/*
 * Keyboard and gamepad input module for the debug UI. It drives only the selected object, sending
 * update-selected, then move, then submit and cancel events, and repeats moves from a held axis at
 * a limited rate. It activates on a submit or cancel press or a nonzero axis, and on activation it
 * reselects the current or first selected object.
 */
namespace UnityEngine.EventSystems {
	[AddComponentMenu("Event/Keyboard Input Module")]
	public class L2DebugInputModule : PointerInputModule {

		/// <summary>
		/// Unscaled time before which a held axis does not send another move.
		/// </summary>
		private float m_NextAction;

		[SerializeField]
		private bool m_AllowActivationOnMobileDevice;



		
		private InputMode m_CurrentInputMode = InputMode.Buttons;
		
		[SerializeField]
		private string m_HorizontalAxis = "Horizontal";
		
		
		[SerializeField]
		private string m_VerticalAxis = "Vertical";
		
		
		[SerializeField]
		private string m_SubmitButton = "Submit";
		
		[SerializeField]
		private string m_CancelButton = "Cancel";
		
		
		/// <summary>
		/// Repeat rate for held moves: 10 gives a 0.1 second gap between moves.
		/// </summary>
		[SerializeField]
		private float m_InputActionsPerSecond = 10;


		protected L2DebugInputModule()
		{}
		
		
		
		public bool allowActivationOnMobileDevice {
			get { return m_AllowActivationOnMobileDevice; }
			set { m_AllowActivationOnMobileDevice = value; }
		}
		
		
		public float inputActionsPerSecond {
			get { return m_InputActionsPerSecond; }
			set { m_InputActionsPerSecond = value; }
		}
		
		
		public string horizontalAxis {
			get { return m_HorizontalAxis; }
			set { m_HorizontalAxis = value; }
		}
		
		
		public string verticalAxis {
			get { return m_VerticalAxis; }
			set { m_VerticalAxis = value; }
		}
		
		public string submitButton {
			get { return m_SubmitButton; }
			set { m_SubmitButton = value; }
		}
		
		public string cancelButton {
			get { return m_CancelButton; }
			set { m_CancelButton = value; }
		}
		
		public override bool IsModuleSupported()
		{
			// Disabled on mobile platforms unless the flag allows it.
			return m_AllowActivationOnMobileDevice || !Application.isMobilePlatform;
		}
		
		public override bool ShouldActivateModule()
		{
			if (!base.ShouldActivateModule())
				return false;
			
			var shouldActivate = Input.GetButtonDown(m_SubmitButton);
			shouldActivate |= Input.GetButtonDown(m_CancelButton);
			shouldActivate |= !Mathf.Approximately(Input.GetAxis(m_HorizontalAxis), 0.0f);
			shouldActivate |= !Mathf.Approximately(Input.GetAxis(m_VerticalAxis), 0.0f);
			return shouldActivate;
		}
		
		public override void ActivateModule()
		{
			base.ActivateModule();
			
			// Clearing and then setting the selection makes the event system send deselect and
			// select to the object again.
			var toSelect = eventSystem.currentSelectedGameObject;
			if (toSelect == null)
				toSelect = eventSystem.firstSelectedGameObject;
			
			eventSystem.SetSelectedGameObject(null, GetBaseEventData());
			eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
		}
		
		public override void DeactivateModule()
		{
			base.DeactivateModule();
			ClearSelection();
		}
		
		
		public override void Process() {
			bool usedEvent = SendUpdateEventToSelectedObject();
			
			
			// Each stage runs only if the previous one did not mark its event used, so a selected
			// object that uses update-selected blocks move and submit for that frame.
			if (!usedEvent)
				usedEvent |= SendMoveEventToSelectedObject();
			
			if (!usedEvent)
				SendSubmitEventToSelectedObject();
		}


		private bool SendSubmitEventToSelectedObject()
		{
			// If both are pressed, submit and cancel both go to the selected object in the same
			// frame; the return value is whether either handler used the event.
			if (eventSystem.currentSelectedGameObject == null || m_CurrentInputMode != InputMode.Buttons)
				return false;
			
			var data = GetBaseEventData();
			if (Input.GetButtonDown(m_SubmitButton))
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
			
			if (Input.GetButtonDown(m_CancelButton))
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
			return data.used;
		}
		
		private bool AllowMoveEventProcessing(float time)
		{
			// A fresh press on either axis always passes, so taps are not rate-limited; a held
			// axis repeats only after m_NextAction.
			bool allow = Input.GetButtonDown(m_HorizontalAxis);
			allow |= Input.GetButtonDown(m_VerticalAxis);
			allow |= (time > m_NextAction);
			return allow;
		}
		
		private Vector2 GetRawMoveVector()
		{
			Vector2 move = Vector2.zero;
			move.x = Input.GetAxis(m_HorizontalAxis);
			move.y = Input.GetAxis(m_VerticalAxis);
			
			// A fresh press snaps the axis to -1 or 1, so a single tap moves even while the
			// smoothed axis value is still small.
			if (Input.GetButtonDown(m_HorizontalAxis))
			{
				if (move.x < 0)
					move.x = -1f;
				if (move.x > 0)
					move.x = 1f;
			}
			if (Input.GetButtonDown(m_VerticalAxis))
			{
				if (move.y < 0)
					move.y = -1f;
				if (move.y > 0)
					move.y = 1f;
			}
			return move;
		}
		
		private bool SendMoveEventToSelectedObject()
		{
			float time = Time.unscaledTime;
			
			if (!AllowMoveEventProcessing(time))
				return false;
			
			Vector2 movement = GetRawMoveVector();
			// 0.6 is the dead zone for the event's move direction; the event is sent whenever
			// either component of the raw vector is nonzero.
			var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
			if (!Mathf.Approximately(axisEventData.moveVector.x, 0f)
				|| !Mathf.Approximately(axisEventData.moveVector.y, 0f))
			{
				// Coming from another input mode only resets the selection and uses up this step
				// without moving.
				if (m_CurrentInputMode != InputMode.Buttons)
				{
					m_CurrentInputMode = InputMode.Buttons;
					if (ResetSelection())
					{
						m_NextAction = time + 1f / m_InputActionsPerSecond;
						return true;
					}
				}
				
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
			}
			// The timer restarts even when no move was sent.
			m_NextAction = time + 1f / m_InputActionsPerSecond;
			return axisEventData.used;
		}
		
		private bool ResetSelection()
		{
			var data = GetBaseEventData();
			
			// Reset selection
			eventSystem.SetSelectedGameObject(null, data);
			
			// Select previously selected value
			var current = eventSystem.currentSelectedGameObject;
			bool selectionChanged = true;
			
			eventSystem.SetSelectedGameObject(current, data);
			return selectionChanged;
		}

		/// <summary>
		/// Returns whether the selected object's update-selected handler used the event; with
		/// nothing selected it returns false.
		/// </summary>
		private bool SendUpdateEventToSelectedObject()
		{
			var selectedGameObject = eventSystem.currentSelectedGameObject;
			if (selectedGameObject == null)
				return false;
			
			var data = GetBaseEventData();
			ExecuteEvents.Execute(selectedGameObject, data, ExecuteEvents.updateSelectedHandler);
			return data.used;
		}
		
		
		private enum InputMode
		{
			Mouse,
			Buttons
		}
	
	}
}
