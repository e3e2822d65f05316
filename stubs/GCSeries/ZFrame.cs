// Stand-in for GCSeries' ZFrame (namespace GCSeries): the viewer frame object the stereo cameras hang off;
// the project only moves/rotates its transform (UICameraSwitch), so it holds no state of its own.
using UnityEngine;

namespace GCSeries
{
    public class ZFrame : MonoBehaviour { }
}
