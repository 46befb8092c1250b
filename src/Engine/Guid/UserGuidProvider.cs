/*
 * Supplies the device's unique identifier from Unity SystemInfo. As a coroutine, it also requests
 * the advertising id and polls once a second until Unity's callback has run.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Engine.Guid {

    public class UserGuidProvider : IUserGuidProvider {

        public string getGuid() {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public IEnumerator requestAdvertisingId(Action<string> adCallback) {

            bool isFinished = false;

            Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) => {
                isFinished = true;
                Debug.LogFormat("advertisingId = {0},  trackingEnabled = {1}, error = {2}", advertisingId, trackingEnabled, error);
                // adCallback is called without a null check, and it gets the id even when error is
                // set.
                adCallback(advertisingId);
            });

            // Because it polls in one-second steps, the coroutine can end up to a second after the
            // callback.
            while (!isFinished) {
                yield return new WaitForSeconds(1.0f);
            }

            yield return null;
        }

    }
}
