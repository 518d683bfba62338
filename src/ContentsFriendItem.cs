/*
 * Shows a number on a grid item and, when the delete button fires, calls the listener's
 * OnDeleteContents by reflection with this item's grid index. Initialize must run first so the
 * listener and index are set.
 */
using UnityEngine;
using System;
using System.Reflection;

public class ContentsFriendItem : GeneralContents {
    public UILabel  LabelNumber = null;

    MonoBehaviour   m_Listener = null;

    int m_GridIndex = 0;

    public override void Initialize(MonoBehaviour listener, int gridIndex, object[] parms)
    {
        m_Listener = listener;

        m_GridIndex = gridIndex;

        if(parms.Length > 0)
        {
            // parms[0] must be a boxed int; any other type throws InvalidCastException.
            LabelNumber.text = ((int)parms[0]).ToString();
        }
    }

    void PressButton_Delete()
    {
        MethodInfo handler = m_Listener.GetType().GetMethod("OnDeleteContents", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

        // If the listener has no OnDeleteContents method, pressing delete does nothing.
        if (null == handler)
            return;

        try
        {
            handler.Invoke(m_Listener, new object[] { m_GridIndex });
        }
        catch (TargetException)
        {
            Debug.Log("TargetException");
        }
        catch (ArgumentException)
        {
            Debug.Log("ArgumentException");
        }
        catch (TargetParameterCountException)
        {
            Debug.Log("TargetParameterCountException");
        }
    }
}
