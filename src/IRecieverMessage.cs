/*
 * Contract for receiving a tap message: method name, sending object and parameter text.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IRecieverMessage : IEventSystemHandler {
    void OnRecieve(string callFuncName, GameObject sender, string param);
}
