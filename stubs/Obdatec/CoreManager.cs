// Stand-in for the Obdatec publisher SDK's core manager (Obdatec), written for this project's scripts.
// CheckSignature ALWAYS takes the failure path: this stand-in has no signed package to read, and no
// setter, flag or test hook makes it pass.
using System;
using System.Collections.Generic;
using UnityEngine;
using Obdatec.Extend;

namespace Obdatec
{
    public class CoreBase : MonoBehaviour
    {
    }

    public class CoreManager : CoreBase
    {
        public static CoreManager Instance { get { return MonoSingleton<CoreManager, CoreBase>.Instance; } }

        string channel = "";
        // For tests: "PrivacyPolicy" / "UserAgreement" for each page opened.
        public readonly List<string> OpenedPages = new List<string>();

        public void CheckSignature(Action onSuccess, Action onFail)
        {
            onFail?.Invoke();
        }

        public string GetChannel() { return channel; }

        // For the host or a test: the distribution channel ("oppo", "vivo"...); "" by default.
        public void SetChannel(string value) { channel = value ?? ""; }

        public void OpenPrivacyPolicy() { OpenedPages.Add("PrivacyPolicy"); }
        public void OpenUserAgreementByWeb() { OpenedPages.Add("UserAgreement"); }
    }
}
