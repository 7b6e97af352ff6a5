/*
 * Shows race progress by mapping the z positions of the player and of IA onto a UI track every
 * frame. Both use the same span, from the player's starting z to the FinalHandler's z.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacePosition : MonoBehaviour
{
    public PlayerControlleur player;

    private Vector3 playerStartPosition;

    private Vector3 EndingPosition;

    public PlayerControlleur IA;

    public Slider sliderProgression;

    public RectTransform startPos;

    public RectTransform endPos;

    public RectTransform playerPositionUI;

    public RectTransform IAPositionUI;

    private void Start()
    {
        playerStartPosition = player.transform.position;
        // Both ends of the span are fixed at Start, so the finish is not tracked if it moves
        // later.
        EndingPosition = Object.FindObjectOfType<FinalHandler>().transform.position;
    }

    public void Update()
    {
        UpdatePlayerPosition();
        UpdateIAPosition();
    }

    private void UpdatePlayerPosition()
    {
        // InverseLerp clamps to 0..1. Example: start z 0, end z 200, player z 50 gives 0.25, a
        // quarter of the way along the track.
        float progress = Mathf.InverseLerp(playerStartPosition.z, EndingPosition.z, player.transform.position.z);
        playerPositionUI.position = Vector3.Lerp(startPos.position, endPos.position, progress);
        sliderProgression.value = progress;
    }

    private void UpdateIAPosition()
    {
        // Measured from the player's start rather than IA's own, so both markers share one scale.
        float progress = Mathf.InverseLerp(playerStartPosition.z, EndingPosition.z, IA.transform.position.z);
        IAPositionUI.position = Vector3.Lerp(startPos.position, endPos.position, progress);
    }
}
