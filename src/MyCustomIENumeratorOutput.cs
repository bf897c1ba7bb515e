/*
 * Stores a deferred result. SetFailed sets only its own flag and does not mark the result done.
 */
using UnityEngine;
 
public class MyCustomIENumeratorOutput{
	
	private object output;
	private bool isDone = false;
	private bool failed = false;
	
	public void SetOutput(object value){
		output = value;
		isDone = true;
	}
	
	public object GetOutput(){
		if(!IsDone()){
			// Only logs; the output, null if never set, is still returned.
			Debug.LogError("MyCustomIENumeratorOutput: GetOuput but is not done yet!");
		}
		return output;
	}
	
	public bool IsDone(){
		return isDone;	
	}
	
	public void SetFailed(){
		failed = true;
	}
	
	public bool Failed(){
		return failed;	
	}
}
