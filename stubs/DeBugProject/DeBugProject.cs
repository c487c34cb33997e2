// Stand-in for the crash-report (Bugly) and analytics (TapTap/TapDB) SDK calls of DeBugProject: each call is only logged.
using UnityEngine;

public static class DeBugProject
{
    public static void Init_Tap()
    {
        Debug.Log("DeBugProject.Init_Tap");
    }

    public static void Init_BugLy()
    {
        Debug.Log("DeBugProject.Init_BugLy");
    }

    public static void SetID_BugLy(string id)
    {
        Debug.Log("DeBugProject.SetID_BugLy " + id);
    }

    public static void Login_Tap(string name, int gender)
    {
        Debug.Log("DeBugProject.Login_Tap " + name + " " + gender);
    }

    public static void ResumeOrStop_Tap(bool paused)
    {
        Debug.Log("DeBugProject.ResumeOrStop_Tap " + paused);
    }

    public static void ReportException_BugLy(string name, string message, string stack)
    {
        Debug.Log("DeBugProject.ReportException_BugLy " + name + " " + message + " " + stack);
    }
}
