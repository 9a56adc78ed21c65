/*
 * Keeps a beam line drawn between the entities stored as "beamEnd01" and "beamEnd02", and raises
 * the game's score multiplier when a Player rigidbody crosses it. The machine has one inGame graph
 * that starts in beamOn. While beamOn is active it moves the line's ends onto the two entities,
 * and TriggerBeamBroken tests the line with a linecast. A break raises the multiplier, shows the
 * new value as text and moves to beamOff, which has no transitions out.
 */
using UnityEngine;

public class ScoreGame_Beam : StateMachine
{
	protected LineRenderer beamLine;

	public TextMesh prefabTextScoreChange;
	
	public LayerMask layerMask;

	void Start ()
	{
		//  Beam State Machine********************
		AddRootState("Beam");
		
			StateGraph sgInGame = rootState.AddStateGraph("inGame");
	
			rootState.initialState = sgInGame;

				State sBeamOn = sgInGame.AddState("beamOn", ActionBeamOnEntry, ActionBeamOnExit, ActionBeamOnActive);
				State sBeamOff = sgInGame.AddState("beamOff");
				
				sgInGame.initialState = sBeamOn;

					sBeamOn.AddTransition(new Trigger(TriggerBeamBroken), ActionBeamBroken, sBeamOff);
		//*****************************************
		
		beamLine = entity.GetComponentInChildren<LineRenderer>();
		entity.SetVar ("beamLine", beamLine);
	}

	//  ACTIONS*******************************************
	public void ActionBeamOnEntry ()
	{
		beamLine.enabled = true;
	}
	
	public void ActionBeamOnExit ()
	{
		// Cancels pending Invoke calls, so the TurnOn queued by TurnOff does not re-enable the
		// line after beamOn is left.
		CancelInvoke();
		beamLine.enabled = false;
	}
	
	public void ActionBeamOnActive ()
	{
		EntityController beamEnd01 = (EntityController)entity.GetVar("beamEnd01");
		EntityController beamEnd02 = (EntityController)entity.GetVar("beamEnd02");
		if (beamEnd01 != null && beamEnd02 != null)
		{
			beamLine.SetPosition(0, beamEnd01.transform.position);
			beamLine.SetPosition(1, beamEnd02.transform.position);
		}
	}
	//**************************************************
	
	
	//  Triggers******************************************
	public bool TriggerBeamBroken ()
	{
		EntityController beamEnd01 = (EntityController)entity.GetVar("beamEnd01");
		EntityController beamEnd02 = (EntityController)entity.GetVar("beamEnd02");
		RaycastHit hitInfo = new RaycastHit();
		bool beamBroken = BeamIsBroken(beamEnd01.transform.position, beamEnd02.transform.position, out hitInfo);
		// Breaks only count while the line is visible.
		if (beamLine.enabled && beamBroken)
		{
			// AddScore runs before ReportScoreChange so the text shows the raised multiplier: a
			// multiplier of 2 becomes 3 and "x3" is shown.
			AddScore();
			TurnOff(1.0f);
			ReportScoreChange(hitInfo);
			return true;
		}
		return false;
	}

	public void ActionBeamBroken ()
	{}
	//**************************************************


	//  Utility functions*********************************
	protected void ReportScoreChange(RaycastHit hitInfo)
	{
		EntityController gameController = EntityController.FindWithTag("GameController");
		float beamMultiplier = (float)gameController.GetVar("scoreMultiplier");
		Vector3 pos = hitInfo.rigidbody.transform.position;
		pos.z = -1f;
		Effect.InstantiateText (prefabTextScoreChange, pos, "x" + beamMultiplier);
	}
	
	protected void AddScore()
	{
		EntityController gameController = EntityController.FindWithTag("GameController");
		int score = (int)gameController.GetVar("score");
		float scoreMultiplier = (float)gameController.GetVar("scoreMultiplier");
		// Only the multiplier grows; score is written back as it was read.
		scoreMultiplier++;
		gameController.SetVar("score", score);
		gameController.SetVar("scoreMultiplier", scoreMultiplier);
	}
	
	protected void TurnOff (float time)
	{
		beamLine.enabled = false;
		if (time > 0f)
			Invoke("TurnOn", time);
	}
	
	protected void TurnOn ()
	{
		beamLine.enabled = true;
	}
	
	protected bool BeamIsBroken (Vector3 beamEnd01, Vector3 beamEnd02, out RaycastHit hitInfo)
	{
		// Returns true only for a hit on a rigidbody tagged Player within layerMask. A hit on a
		// collider without a rigidbody is printed and, like a hit on any other tag, returns false.
		if (Physics.Linecast(beamEnd01, beamEnd02, out hitInfo, layerMask))
		{
			if (hitInfo.rigidbody != null)
			{
				if (hitInfo.rigidbody.tag == "Player")
					return true;
			}
			else
				print ("Beam broken by: " + hitInfo.collider);
		}
		return false;
	}
	//***************************************************
}
