/*
 * Runs each delegate in functions in array order.
 */
using UnityEngine;

public class FunctionExecuter : MonoBehaviour {
	public EventDelegate[] functions;
	public void execute(){
		for (int i = 0; i < functions.Length; i++) {
			functions[i].Execute ();
		}
	}
}
