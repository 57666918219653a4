using RSUnityToolkit;
using UnityEngine;
using System;

[EventTrigger.EventTriggerAtt]
public class ActivateAction :  BaseAction {

	public GameObject[] GameObjects;
	public override string GetActionDescription() {
		return "This Action activates the game objects whenever the associated triggers are fired.";
	}
	
	public override void SetDefaultTriggerValues(int index,Trigger trigger)
	{
		switch (index) {
		// Index 0 is the single EventTrigger created in SetDefaultTriggers.
		case 0: // Set a grab gesture as a trigger
			((EventTrigger)trigger).Rules = new BaseRule[]{AddHiddenComponent<GestureDetectedRule>()};
			((GestureDetectedRule)trigger.Rules[0]).Gesture = MCTTypes.RSUnityToolkitGestures.Grab;
			break;
		}
	}
	
	protected override void SetDefaultTriggers(){
		SupportedTriggers = new Trigger[]{AddHiddenComponent<EventTrigger>()};
	}
	
	void Update () {
		
		// With no objects set, this logs every frame and triggers are never processed.
		if (GameObjects == null){ Debug.Log ("No GameObjects set in Activate Action");return;}
		
		//This does all of the evaluation required to determine if any of the triggers have been fired
		ProcessAllTriggers ();
		foreach (Trigger trigger in this.SupportedTriggers) {
			if (trigger.Success){
				foreach(GameObject gameObject in this.GameObjects)
				{ 
					// Objects are only switched on here, never off.
					gameObject.SetActive(true);
				}
				// One fired trigger is enough to activate the objects.
				break;
			}
		}
	}
}
