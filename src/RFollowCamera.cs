using UnityEngine;
using System.Collections.Generic;

public class RFollowCamera : EntityComponent {
	
	[System.Serializable]
	public class Subject{
		public Transform transform;
		public TransformHelper targetHelper = new TransformHelper();
		public Vector3 weightedPosition;
		public float weight = 1f;
		
		public Subject( EntityController entity, RFollowCamera followCamera ){
			targetHelper.Setup(entity,followCamera,"Subject");
		}
	}

	public List<Subject> subjects;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Moves to the weighted average of the subject positions. Example: weights 1 and 3 at x=0
		// and x=4 give x=3. With a total weight of 0, as with an empty list, it stays where it is.
		Vector3 position = Vector3.zero;
		float totalWeight = 0f;
		foreach(Subject subject in subjects){
			subject.weightedPosition = (subject.transform.position*subject.weight);
			position += subject.weightedPosition;
			totalWeight += subject.weight;
		}
		if(totalWeight == 0f) return;
		position/=totalWeight;
		
		transform.position = position;
		
		
	}
}
