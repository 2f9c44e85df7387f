/*
 * Holds a static helper that builds one text line per current stack frame, with file, line, column
 * and method, and writes it as a single log entry.
 */
using UnityEngine;

public class Utils : MonoBehaviour {
	
	public static void printStackInfo()
	{
		string stackInfo=string.Empty;
		System.Diagnostics.StackTrace st=new System.Diagnostics.StackTrace();
		System.Diagnostics.StackFrame[] sfs=st.GetFrames();
		stackInfo+="stackInfo--> total:"+sfs.Length+"frames \n";
		
		foreach(System.Diagnostics.StackFrame sf in sfs)
		{
			stackInfo+=string.Format("{0} {1} {2} {3}\r\n",sf.GetFileName(),sf.GetFileLineNumber(),sf.GetFileColumnNumber(),sf.GetMethod().ToString());
		}
		Debug.Log(stackInfo);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
