/// <summary>
/// Callback types shared by the dialogs, timers, monsters and collision components.
/// </summary>
public delegate void vDelegate();
public delegate void WSDelegate(object param);
// destroyedByPlayer is true for a kill and false for leaving the screen; callers ignore the result.
public delegate bool OnPreDestroy(bool destroyedByPlayer);
public delegate void OnFinishTimer(object userdata);
public delegate void OnDisabledCollideProc();
public delegate void OnCompleteEvent();
