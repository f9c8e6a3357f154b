using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls an action after a delay counted in real time, so it also fires while Time.timeScale is 0.
/// </summary>
public class Invoker : MonoBehaviour
{
    static Invoker instance;

    public static void InvokeDelayed(Action action, float delay)
    {
        if (instance == null)
        {
            GameObject invokerObject = new GameObject("Invoker");
            DontDestroyOnLoad(invokerObject);
            instance = invokerObject.AddComponent<Invoker>();
        }
        instance.StartCoroutine(instance.CallDelayed(action, delay));
    }

    IEnumerator CallDelayed(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }
}
