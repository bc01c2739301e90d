/*
 * Defines a component that has no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace DalvoNo.Misc
{
    public class ScreenshotController : MonoBehaviour
    {
    }
}
