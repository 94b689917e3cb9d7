/*
 * Tracks one car, tagged Player or AI, through the race. Update adds up the distance travelled,
 * which RaceManager reads each frame, and OnTriggerEnter reacts to the Start, BeforeFinish, Finish
 * and StopTimer triggers. Hitting Start halts the car; for the player it also removes the driving
 * AI controller and begins RaceManager's countdown. The first car through Finish sets Winner, and
 * StopTimer stores each car's time and, for the player, schedules the result label and end panel.
 * It needs RaceManager.instance to be set before Start runs.
 */
using System.Collections;
using UnityEngine;
namespace ixvitro
{
    public class Tracker : MonoBehaviour
    {
        /// <summary>
        /// For example, moving 5 units in a frame adds 0.005.
        /// </summary>
        internal float distance;
        private Vector3 previousPosition;
        private RaceManager Race;
        private RCC_CarControllerV3 playerCar;
        private RCC_CarControllerV3 aiCar;
        private float lastDistanceTolastCP;
        // Use this for initialization
        void Start()
        {
            // Both controllers are cached, but each Tracker only acts on the one matching its own
            // tag.
            playerCar = RaceManager.instance.playerCar.GetComponent<RCC_CarControllerV3>();
            aiCar = RaceManager.instance.aiCar.GetComponent<RCC_CarControllerV3>();
            previousPosition = this.transform.position;
        }
        void Update()
        {
            // Adds the distance moved this frame, divided by 1000. previousPosition starts at the
            // car's position in Start.
            distance = distance + Vector3.Distance(previousPosition, this.transform.position) / 1000;
            previousPosition = this.transform.position;
        }

        void OnTriggerEnter(Collider other)
        {
            // Both cars come to a stop at the start line. For the player, the AI controller added
            // in RaceManager.Start is also removed there, and the countdown starts.
            if (other.tag == "Start")
            {
                if (this.gameObject.tag == "Player")
                {
                    playerCar.canControl = false;
                    playerCar.brakeInput = 1f;
                    playerCar.maxspeed = 0f;
                    playerCar.currentGear = 0;
                    // With the AI controller gone, the player car answers to player input once
                    // startRace restores canControl.
                    Destroy(playerCar.GetComponent("RCC_AICarController"));
                    RaceManager.instance.StartCoroutine("startRace");
                }
                if (this.gameObject.tag == "AI")
                {
                    aiCar.canControl = false;
                    aiCar.brakeInput = 1f;
                    aiCar.maxspeed = 0f;
                    aiCar.currentGear = 0;
                }
            }

            if (other.tag == "BeforeFinish")
            {
                if (this.gameObject.tag == "Player")
                {
                    // Just before the line, the view switches from the first race camera to the
                    // finish camera, for the player only.
                    CameraManager.instance.FinishCamera.SetActive(true);
                    CameraManager.instance.RaceCamera[0].SetActive(false);
                }

            }
            if (other.tag == "Finish")
            {
                if (this.gameObject.tag == "Player")
                {
                    RaceManager.instance.Winner = "Player";

                }
                if (this.gameObject.tag == "AI")
                {
                    RaceManager.instance.Winner = "AI";
                }
                // When the object found by the Finish tag is the trigger just entered,
                // deactivating it keeps the second car from entering it and overwriting Winner.
                GameObject.FindGameObjectWithTag("Finish").SetActive(false);

            }
            if (other.tag == "StopTimer")
            {
                if (this.gameObject.tag == "Player")
                {
                    // A losing player keeps control after StopTimer; only a winning player is
                    // braked to a stop.
                    if (RaceManager.instance.Winner == "Player")
                    {
                        RaceManager.instance.resultLabel3d.GetComponent<TextMesh>().text = "YOU WIN";
                        playerCar.canControl = false;
                        playerCar.brakeInput = 1f;
                        playerCar.maxspeed = 0f;
                    }
                    else
                    {
                        RaceManager.instance.resultLabel3d.GetComponent<TextMesh>().text = "YOU LOSE";
                    }
                    RaceManager.instance.playerTime = RaceManager.instance.timer;
                    // Both coroutines start together, so the 3D label appears after 2 seconds and
                    // the end panel after 4, at which point the label is hidden again.
                    StartCoroutine("ShowResultLabel");
                    StartCoroutine("ShowEndPanel");

                }
                if (this.gameObject.tag == "AI")
                {
                    // The AI's time is recorded before it is braked, and gas is also cut.
                    RaceManager.instance.aiTime = RaceManager.instance.timer;
                    aiCar.canControl = false;
                    aiCar.brakeInput = 1f;
                    aiCar.maxspeed = 0f;
                    aiCar.currentGear = 0;
                    aiCar.cutGas = true;
                }
            }
        }

        IEnumerator ShowResultLabel()
        {
            yield return new WaitForSeconds(2);
            RaceManager.instance.resultLabel3d.gameObject.SetActive(true);
        }

        IEnumerator ShowEndPanel()
        {
            yield return new WaitForSeconds(4);
            RaceManager.instance.showGameResults();
            RaceManager.instance.resultLabel3d.gameObject.SetActive(false);
        }
    }
}
