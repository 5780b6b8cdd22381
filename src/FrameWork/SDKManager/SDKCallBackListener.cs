/*
 * Unity component that turns each incoming string into a string-to-string dictionary for the
 * assigned callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FrameWork.SDKManager
{
    public class SDKCallBackListener : MonoBehaviour
    {
        Deserializer deserializer = new Deserializer(false);
        /// <summary>
        /// Must be set before OnSDKCallBack runs, because invoking an unset delegate throws.
        /// </summary>
        public CallBack<Dictionary<string, string>> sdkCallBack;
        public void OnSDKCallBack(string str)
        {
            var dataInfo = deserializer.Deserialize<Dictionary<string, string>>(str);
            sdkCallBack(dataInfo);
        }

    }

}
