using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The golf ball: rolls out by drag, stops below a rest speed, drops into the cup when slow enough
/// over it and goes back to where it was shot from when it falls into water. Shots and checks run
/// on physics steps, so the same shot from the same spot always rolls the same way.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class BallController : MonoBehaviour
{
	public float drag = 1f;
	public float restSpeed = 0.3f;
	public float cupSpeed = 3.5f;
	public float minY = -2f;
	public bool isMoving;
	public bool inCup;
	public LevelController level;

	private Rigidbody body;
	private Collider cup;
	private Vector3 shotFrom;
	private Vector3 shotForce;
	private bool shotPending;
	private int steps;
	private float power;
	private List<CollisionEvent> track;
	private int trackIndex;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
		body.drag = drag;
	}

	public float GetPowerPercentage()
	{
		return power;
	}

	public void SetPower(float value)
	{
		power = Mathf.Clamp01(value);
	}

	/// <summary>
	/// The shot leaves on the next physics step; a replayed shot brings its recorded collisions,
	/// whose states are set again at their times.
	/// </summary>
	public void Shoot(Vector3 position, Vector3 force, List<CollisionEvent> recorded = null)
	{
		shotFrom = position;
		shotForce = force;
		track = recorded;
		trackIndex = 0;
		power = 0f;
		shotPending = isMoving = true;
	}

	public float GetFlightTime()
	{
		return steps * Time.fixedDeltaTime;
	}

	void FixedUpdate()
	{
		if (shotPending) {
			shotPending = false;
			SetState(shotFrom, Vector3.zero, Vector3.zero);
			body.AddForce(shotForce, ForceMode.Impulse);
			steps = 0;
		} else if (!isMoving) {
			return;
		} else {
			while (track != null && trackIndex < track.Count && track[trackIndex].Time <= GetFlightTime() + 0.001f) {
				CollisionEvent c = track[trackIndex++];
				SetState(c.Position, c.Velocity, c.AngularVelocity);
			}
			float speed = body.velocity.magnitude;
			if (transform.position.y < minY) {
				ReturnToShotPosition();
				return;
			} else if (cup != null && speed < cupSpeed && cup.bounds.Contains(transform.position)) {
				// Slow enough over the cup: the ball drops in and stays there.
				inCup = true;
				Stop();
				return;
			} else if (speed < restSpeed) {
				Stop();
				return;
			}
		}
		steps++;
	}

	void SetState(Vector3 position, Vector3 velocity, Vector3 angularVelocity)
	{
		transform.position = position;
		body.velocity = velocity;
		body.angularVelocity = angularVelocity;
	}

	void Stop()
	{
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		isMoving = false;
		level.OnBallStopped(this);
	}

	void ReturnToShotPosition()
	{
		transform.position = shotFrom;
		Stop();
	}

	void OnCollisionEnter(Collision collision)
	{
		if (isMoving && !shotPending) {
			level.OnBallCollision(new CollisionEvent() { Time = GetFlightTime(), Position = transform.position, Velocity = body.velocity, AngularVelocity = body.angularVelocity });
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.name == "Cup") {
			cup = other;
		} else if (isMoving && !shotPending && other.gameObject.layer == LayerMask.NameToLayer("Water")) {
			ReturnToShotPosition();
		}
	}
}
