// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
// A serializable "call this public method on that behaviour" reference, as wired up in prefabs.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// Calls target.methodName() if the target is still alive.
	public void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName))
		{
			return;
		}
		MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
		if (method == null)
		{
			System.Console.Error.WriteLine("EventDelegate: " + target.GetType().Name + " has no public method " + methodName + "()");
			return;
		}
		method.Invoke(target, null);
	}

	// Runs a copy of the list, so handlers may change it.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate d in list.ToArray())
		{
			if (d != null)
			{
				d.Execute();
			}
		}
	}
}
