/*
 * Contract for receivers that accept a FlyingMessagePackage and report a target Vector3 position.
 */
using ValsaNex.ObjectPooling;
using UnityEngine;

public interface IFlyingMessageReceiver
{
    void OnMessageReceived(FlyingMessagePackage message);
    Vector3 GetTargetPosition();
}
