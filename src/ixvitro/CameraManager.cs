/*
 * Drives the race cameras: a coroutine steps through the cinematic cameras at fixed intervals and
 * then hands over to the first race camera. During a race, each late frame sets the tagged
 * target's yaw according to whether the player leads the AI. Awake publishes the instance for
 * static access.
 */
using UnityEngine;
using System.Collections;

namespace ixvitro
{
    public class CameraManager : MonoBehaviour
    {
        public static CameraManager instance;

        public GameObject[] RaceCamera;
        public GameObject FinishCamera;
        public GameObject OtherCamera;

        public GameObject CinemaCamContainer;
        public GameObject[] CinematicCameras;
        /// <summary>
        /// Number of cinematic cameras shown in turn; CinematicCameras needs at least this many
        /// entries.
        /// </summary>
        internal int cinemaCamCount = 3;
        public int changeTime;

        public Transform targetCam;
        public string targetTag;

        public float currentRotation;
        public float rotationRight, rotationLeft;

        private RaceManager Race;

        private int index;

        private void Awake()
        {
            instance = this;

            Race = RaceManager.instance;
        }

        private void Start()
        {
            // Started by name, so StopCoroutine("changeCamera") can stop it.
            StartCoroutine("changeCamera");

            targetCam = GameObject.FindGameObjectWithTag(targetTag).transform;
        }

        private void LateUpdate()
        {
            // Nothing is turned before raceStart; a player behind gets rotationRight, a player
            // ahead gets rotationLeft, and a tie gets currentRotation.
            if (RaceManager.instance.raceStart)
            {
                //check if the player is behind
                if (RaceManager.instance.playerDistance < RaceManager.instance.aiDistance)
                {
                    targetCam.transform.rotation = Quaternion.Euler(0, rotationRight, 0);
                }
                else if (RaceManager.instance.playerDistance > RaceManager.instance.aiDistance)
                {
                    targetCam.transform.rotation = Quaternion.Euler(0, rotationLeft, 0);
                }
                else
                {
                    targetCam.transform.rotation = Quaternion.Euler(0, currentRotation, 0);
                }

                // In sixth gear the first race camera's follow distance is set to 3.5.
                if (RaceManager.instance.playerCar.GetComponent<RCC_CarControllerV3>().currentGear == 6)
                {
                    instance.RaceCamera[0].GetComponent<SmoothFollow>().distance = 3.5f;
                }
            }
        }

        /// <summary>
        /// Each run waits changeTime seconds, then shows the next cinematic camera and restarts
        /// itself; with cinemaCamCount 3 and changeTime 2, cameras 0, 1 and 2 appear at 2, 4 and 6
        /// seconds and the race camera at 8.
        /// </summary>
        IEnumerator changeCamera()
        {
            yield return new WaitForSeconds(changeTime);
            if (index >= cinemaCamCount)
            {
                CinemaCamContainer.SetActive(false);
                RaceCamera[0].SetActive(true);
            }
            else
            {
                CinematicCameras[index].SetActive(true);
                // Only the first cinemaCamCount cameras are switched, so at most one of them stays
                // active.
                for (int i = 0; i < cinemaCamCount; i++)
                {
                    if (i != index)
                    {
                        CinematicCameras[i].SetActive(false);
                    }
                }
                index++;
                StartCoroutine("changeCamera");
            }
        }
    }
}
