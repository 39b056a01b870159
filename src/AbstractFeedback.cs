/*
 * Base types for feedback components; the generic one is built from a server event of type T.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.serverEvent;


public abstract class AbstractFeedback : MonoBehaviour
{
}

public abstract class AbstractFeedback<T> : AbstractFeedback where T : IServerEvent
{
    public abstract AbstractFeedback InitFromEvent(T e);
}
