/*
 * Bobs its object up and down on a sine wave around a base height, advancing 200 degrees per
 * second with an amplitude of 3. Initialize sets the base height and the starting phase.
 */
using UnityEngine;

public class PodiumFloating : MonoBehaviour
{

    private float _oscillationAngle;
    private float _baseHeight;

    private const float K_FLOATING_AMPLITUDE = 3f;
    private const float K_OSCILLATION_SPEED = 200f;

    private void Update()
    {
        _oscillationAngle += K_OSCILLATION_SPEED * Time.deltaTime;

        if (_oscillationAngle > 360)
            _oscillationAngle -= 360;

        transform.localPosition = new Vector2(transform.localPosition.x,
            _baseHeight + K_FLOATING_AMPLITUDE * Mathf.Sin(_oscillationAngle * Mathf.PI / 180f));
    }

    public void Initialize(float aBaseHeight, float aStartingOscillationAngle)
    {
        _baseHeight = aBaseHeight;
        _oscillationAngle = aStartingOscillationAngle;
    }
}
