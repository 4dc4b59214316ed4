/*
 * Wraps a Unity navigation path and its corner array on a component, reporting the path's status
 * as an enum or as text, with fallbacks when no path is assigned.
 */
using UnityEngine;

public class FsmNavMeshPath : MonoBehaviour
{
    public Vector3[] corners;
    public UnityEngine.AI.NavMeshPath path;

    public UnityEngine.AI.NavMeshPathStatus status
    {
        get
        {
            // With no path assigned, the status reads as PathInvalid instead of failing.
            if (path == null)
            {
                return UnityEngine.AI.NavMeshPathStatus.PathInvalid;
            }

            return path.status;
        }
    }

    void Start()
    {
    }

    void ClearCorners()
    {
        path.ClearCorners();
    }

    public string GetStatusText()
    {
        if (path == null)
        {
            return "n/a";
        }

        return path.status.ToString();
    }
}
