/*
 * Keeps process-wide proxy settings in static fields and turns them into an IWebProxy on request.
 * Callers set the properties first and then call GetWebProxyObject, which reads Type to choose the
 * result. NO_PROXY gives null, SYSTEM_PROXY starts from the system proxy, and USER_DEFINED builds
 * a WebProxy from Address with the stored user name and password. All state is static, so a caller
 * that changes Type or the credentials affects every proxy built later in the process.
 */
using System;
using System.Net;

namespace Tools
{
    public static class ProxyConfig
    {
        static string ProxyAddress;
        static string ProxyUserId;
        static string ProxyUserPwd;

        static bool ProxyUseCredentials;
        static bool ProxySaveCredentials;

        static ProxyType proxyType;

        static bool ProxyBypassOnLocal;

        /// <summary>
        /// NO_PROXY is 0, which is the default of the static field, so GetWebProxyObject returns
        /// null until Type is set; a value outside the three cases also returns null.
        /// </summary>
        public enum ProxyType
        {
            USER_DEFINED = 2,
            SYSTEM_PROXY = 1,
            NO_PROXY = 0,
        }

        public static string Address
        {
            set { ProxyAddress = value; }
            get { return ProxyAddress; }
        }
        public static string Username
        {
            set { ProxyUserId = value; }
            get { return ProxyUserId; }
        }
        public static string Password
        {
            set { ProxyUserPwd = value; }
            get { return ProxyUserPwd; }
        }
        public static bool UseCredentials
        {
            set { ProxyUseCredentials = value; }
            get { return ProxyUseCredentials; }
        }
        public static bool SaveCredentials
        {
            set { ProxySaveCredentials = value; }
            get { return ProxySaveCredentials; }
        }
        public static ProxyType Type
        {
            set { proxyType = value; }
            get { return proxyType; }
        }
        public static bool BypassOnLocal
        {
            set { ProxyBypassOnLocal = value; }
            get { return ProxyBypassOnLocal; }
        }

        /// <summary>
        /// A new NetworkCredential is built from the current Username and Password on each call, so
        /// later changes to them are not seen by earlier objects.
        /// </summary>
        public static ICredentials GetCredentialsObject()
        {
            return new NetworkCredential(Username, Password);
        }

        /// <summary>
        /// The uri is only used in the SYSTEM_PROXY case; left empty, the system proxy is returned
        /// without being resolved for a target.
        /// </summary>
        public static IWebProxy GetWebProxyObject(string uri = "")
        {
            IWebProxy proxyObj = null;
            switch (Type)
            {
                case ProxyType.NO_PROXY:
                    break;
                case ProxyType.SYSTEM_PROXY:
                    proxyObj = WebRequest.GetSystemWebProxy();// Ie Default Proxy Object
                    // With a URI that the system proxy does not bypass, the system proxy is resolved
                    // to that URI's concrete proxy and wrapped in a WebProxy that bypasses local
                    // addresses and has an empty bypass list.
                    if (uri != null && uri != "" && !proxyObj.IsBypassed(new Uri(uri)))
                        proxyObj = new WebProxy(proxyObj.GetProxy(new Uri(uri)), true, new string[0]);
                    // Without stored credentials, a WebProxy wrapper is told to use default
                    // credentials, while the unwrapped system proxy gets the default network
                    // credentials directly.
                    if (UseCredentials)
                        proxyObj.Credentials = GetCredentialsObject();
                    else
                        if (proxyObj is WebProxy)
                            (proxyObj as WebProxy).UseDefaultCredentials = true;
                        else
                            proxyObj.Credentials = CredentialCache.DefaultNetworkCredentials;
                    break;
                case ProxyType.USER_DEFINED:
                    // Here the stored credentials are attached whatever UseCredentials holds.
                    proxyObj = new WebProxy(Address);
                    proxyObj.Credentials = GetCredentialsObject();
                    if (proxyObj is WebProxy)
                        (proxyObj as WebProxy).BypassProxyOnLocal = BypassOnLocal;
                    break;
            }
            return proxyObj;
        }
    }
}
