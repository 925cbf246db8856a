/*
 * An empty component that also runs in edit mode and holds no behaviour of its own.
 */
using UnityEngine;

namespace Welrinor {
    [ExecuteInEditMode]
    public class AndroidOnly : MonoBehaviour {
    }
}
