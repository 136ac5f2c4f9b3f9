/*
 * Stub crash-report integration whose public methods act only while initialize is true; CrashForMe
 * then throws an exception.
 */
using UnityEngine;
using System;

public class UnityCrashReportIntegration : MonoBehaviour
{
    bool initialize = false;

    public void Initialize() {
    }
    
    public void CrashForMe() {
        if (!initialize) {
            return;
        }
        throw new Exception("CrashForMe exception");
    }

    public void StartSession () {        
        if (!initialize) {
            return;
        }
    }

    public void LogUserId (string userId) {
        if (!initialize) {
            return;
        }
    }
}
