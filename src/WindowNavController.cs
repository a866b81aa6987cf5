/*
 * Runs screen navigation through broadcast messages. Going forward adds the named controller
 * component to the Controllers object after destroying the current one, and keeps a stack of
 * earlier screen names. Going back pops that stack and goes forward to the popped name, and
 * terminating clears everything. The Android back button uses the current controller's own
 * HandleAndroidBack if it has one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowNavController : MonoBehaviour
{
    private string lastNav = string.Empty;
    private Stack<string> history = new Stack<string>();
    private GameObject sceneScripts;
    private GameObject controllers;
    private MonoBehaviour currentController;
    private bool sceneNeedsRefresh;
    
    private void Awake ()
    {
        controllers = GameObject.FindWithTag("Controllers");
        sceneScripts = GameObject.FindWithTag("Scene Scripts");
        SytarixUtilsAndroidManager.OnBackButtonPressed += HandleAndroidBackPressed;
    }

    void OnDestroy()
    {
        SytarixUtilsAndroidManager.OnBackButtonPressed -= HandleAndroidBackPressed;
    }

    private void IntentWindowNavForward(string GoTo)
    {
        trackNavWindow(GoTo);
        CloseCurrentScreen();
        // The string is a component type name that Unity resolves.
        currentController = (MonoBehaviour) controllers.AddComponent(GoTo);
    }

    /// <summary>
    /// Going forward to the popped name does not push it again, because trackNavWindow sees it
    /// equal to lastNav. For example, after A then B, going back pops A and leaves the history
    /// empty.
    /// </summary>
    private void IntentWindowNavBack()
    {
        if (history.Count > 0)
        {
            sceneScripts.BroadcastMessage("IntentWindowNavForward", previousNavWindow());
        }
        else
        {
            sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
        }
    }

    private void CloseCurrentScreen()
    {
        if (currentController != null)
        {
            Destroy(currentController);
            currentController = null;
        }
    }

    private void IntentWindowNavTerminate()
    {
        CloseCurrentScreen();
        history.Clear();
        lastNav = string.Empty;
        // Settings receivers are optional.
        sceneScripts.BroadcastMessage("IntentCloseSettings", SendMessageOptions.DontRequireReceiver);
    }

    private void trackNavWindow(string GoTo)
    {
        // Pushes the screen being left unless none was open or the same screen is reopened. For
        // example, A, B, B leaves a history of [A] and a lastNav of B.
        if(!String.IsNullOrEmpty(lastNav) && !lastNav.Equals(GoTo))
        {
            history.Push(lastNav);
        }
        lastNav = GoTo;
    }

    private string previousNavWindow()
    {    
        try
        {
            // Pop throws on an empty stack, which gives an empty name.
            lastNav = history.Pop();
        }
        catch (Exception)
        {
            lastNav = string.Empty;
        }
        
        return lastNav;
    }

    void HandleAndroidBackPressed()
    {   
        // Ignored when another handler already used the press or no screen is open.
        if (SytarixUtilsAndroidManager.isBackButtonConsumed || string.IsNullOrEmpty(lastNav))
            return;
        
        var type = currentController.GetType();
        // GetMethod with a name alone finds only public methods.
        var method = type.GetMethod("HandleAndroidBack");
        if (method == null)
        {
            // this controller doesnt use a handler, use default functionality.
            sceneScripts.BroadcastMessage ("IntentWindowNavBack");
        }
        else
        {
            // use custom functionality for this controller.
            method.Invoke(currentController, null);    
        }
        
        // Marks the press as handled so other back-button handlers skip it.
        SytarixUtilsAndroidManager.isBackButtonConsumed = true;
    }
}
