using UnityEngine;

/// <summary>
/// Base for scripts that take value ranges from the inspector.
/// </summary>
public class VariableExtension : MonoBehaviour {

	[System.Serializable]
	public class Range {
		public float minimum;
		public float maximum;

		public Range(float min, float max){
			minimum = min;
			maximum = max;
		}
	}

	[System.Serializable]
	public class Count {
		public float minimum;
		public float maximum;
	}
}
