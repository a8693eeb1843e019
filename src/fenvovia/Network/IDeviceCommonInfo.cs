/*
 * Device and platform services behind one interface: a fetch that reports back through a callback,
 * getters for device, locale, carrier and network details, and actions for sharing, email, toast,
 * vibration and quitting.
 */
using System;
using UnityEngine;

namespace fenvovia.Network
{
    public delegate void GiftDeviceFetchResult(bool success);

    public interface IDeviceCommonInfo
    {
        /// <summary>
        /// The callback carries only a success flag, with no error detail.
        /// </summary>
        void StartFetch(GiftDeviceFetchResult resultHanlder);

        string CountryCode();

        /// <summary>
        /// Returns an int, while the other getters here return strings.
        /// </summary>
        int TimeZone();

        string DeviceId();

        string AdvertiseId();

        string LocalizedModel();

        string DeviceModel();

        string OSTypeVersion();

        bool IsDeviceOutOfControl();

        string Platform();

        string NewtworkConfig();

        string Carrier();
        
        string DeviceSavedUserName();

        void DeleteUserFromDevice();

        string LocalGroup();

        void shareContent(ShareContent shareContent);

        void toEmail();

        void showToast(string toastContent);

        /// <summary>
        /// Takes the duration in milliseconds as a long, plus a separate int named max.
        /// </summary>
        void vibrate(long milliseconds,int max);
        

        void vibrateCanel();
        

        void Quit();

    }

}
