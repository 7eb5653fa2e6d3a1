/*
 * Keeps a particle trail attached to a target transform and fades it out when the target goes
 * inactive. Update runs a small state machine: while the target is active, the trail emits and
 * follows it. Once the target disappears, it stops emission, waits one particle lifetime so
 * existing particles can finish, then deactivates itself. After that it stays inactive until
 * outside code reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monster09TrailController : MonoBehaviour
{
	#region Const

    public enum State
    {
        Following,
        Dying,
        Died,
    }

	#endregion

	#region Event



	#endregion

    #region Get Set

	public State currentState
	{
		get
		{
			return _currentState;
		}
		set
		{
			_currentState = value;
		}
	}

    #endregion

	#region Monobehaviour

    private void Awake()
    {
        // Waiting this long after emission stops lets the last emitted particles live out their
        // lifetime.
        dyingTime = ps.startLifetime;
    }

    private void Update()
    {
        if(followedTarget != null)
        {
            if(followedTarget.gameObject.activeInHierarchy)
            {
                if (currentState != State.Following)
                {
                    StartEmission();
                    currentState = State.Following;
                }
                transform.position = followedTarget.position;
            }
            else
            {
                if (currentState == State.Following)
                {
                    currentState = State.Dying;
                    StopEmission();
                    // For example, Time.time 10 and a 1.5 s lifetime disable the trail after 11.5.
                    deathMoment = Time.time + dyingTime;
                }
                else if (currentState == State.Dying && Time.time > deathMoment)
                {
                    currentState = State.Died;
                    Diable();
                }
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // A Skill touching a fading trail cuts the fade short.
        if (gameObject.activeSelf && currentState == State.Dying && other.CompareTag("Skill"))
        {
            Diable();
            return;
        }
    }

    #endregion

    public ParticleSystem ps;
    public Transform followedTarget;

    private float dyingTime;
    private float deathMoment;

    private State _currentState;

    public void StartEmission()
    {
        var emission = ps.emission;
        emission.enabled = true;
    }

    public void StopEmission()
    {
        var emission = ps.emission;
        emission.enabled = false;
    }

    private void Diable()
    {
        if(!gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(false);
    }
}
