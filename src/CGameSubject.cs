using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class that encapsulate a GameSubject that notifies the CGameObservers on actions happening in the application
/// </summary>
public class CGameSubject
{
    /// <summary>
    /// Observers are notified in registration order. Duplicates are allowed, and each registration
    /// is notified.
    /// </summary>
    private List<CGameObserver> _observers;

    
    /// <summary>
    /// Initializes a new instance of the <see cref="CGameSubject"/> class.
    /// </summary>
    public CGameSubject()
    {
        _observers = new List<CGameObserver>();
    }

    /// <summary>
    /// Register Observable
    /// </summary>
    /// <param name='observer'>
    /// Observer.
    /// </param>
    public void RegisterObservable(CGameObserver observer)
    {
        _observers.Add(observer);
    }

    /// <summary>
    /// Unregister Observable
    /// </summary>
    /// <param name='observer'>
    /// Observer.
    /// </param>
    public void UnregisterObservable(CGameObserver observer)
    {
        // Removes only the first matching registration.
        _observers.Remove(observer);
    }

    /// <summary>
    /// Notify Observers
    /// </summary>
    /// <param name='gameEvent'>
    /// Game event.
    /// </param>
    public void NotifyObservers(CGameEvent gameEvent)
    {
        // Registering or unregistering from inside Notify modifies the list during this foreach,
        // which makes List throw InvalidOperationException.
        foreach (CGameObserver _observer in _observers)
        {
            _observer.Notify(gameEvent);
        }
    }
}
