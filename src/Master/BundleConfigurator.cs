/*
 * An empty component marked to run in edit mode as well as in play mode.
 */
using UnityEngine;

namespace Master
{
    [ExecuteInEditMode]
    public class BundleConfigurator : MonoBehaviour
    {
    }
}
