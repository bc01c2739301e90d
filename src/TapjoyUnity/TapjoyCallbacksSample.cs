/*
 * Supplies runtime callbacks whose user-id override returns an empty string.
 */
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        public override string GetFyberUserId() {
            return String.Empty;
        }
    }
}
