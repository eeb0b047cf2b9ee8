/*
 * Tracks whether a wheel is touching the road or a wall. While it is touching during a game, it
 * compares the wheel's spin with the car's forward speed. When that ratio shows the wheel spinning
 * or skidding, the wheel emits a particle from the car's shared slip particle system at its
 * bottom. When the car loses, heavy angular drag slows the wheel's spin.
 */
using UnityEngine;

public class Wheel : MonoBehaviour {

    [HideInInspector]
    public bool Ground = false;
    public bool ParticlesOnSlip = false;

    private Rigidbody2D m_rigidbody2D;
    public Rigidbody2D Rigidbody { get { return m_rigidbody2D; } }

    private CircleCollider2D m_collider;
    public CircleCollider2D Collider { get { return m_collider; } }

    private Car m_car;

    [HideInInspector]
    public float Slip = 1f;

    private void Awake()
    {
        m_rigidbody2D = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<CircleCollider2D>();

        m_car = GetComponentInParent<Car>();

        Ground = false;
    }

	public void OnEnable()
	{
        Car.CarLose += CarLose;
	}

	public void OnDisable()
	{
        Car.CarLose -= CarLose;
	}

    private void CarLose(Car car, Car.LoseReason loseReason)
    {
        m_rigidbody2D.angularDrag = 10f;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only contacts on the Road or Wall layers count as ground; the layer number is turned
        // into a single bit and tested against the mask.
        if((LayerMask.GetMask("Road", "Wall") & (1 << collision.gameObject.layer)) != 0)
        {
            Ground = true;
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if ((LayerMask.GetMask("Road", "Wall") & (1 << collision.gameObject.layer)) != 0)
        {
            Ground = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if ((LayerMask.GetMask("Road", "Wall") & (1 << collision.gameObject.layer)) != 0)
        {
            Ground = false;
        }
    }

    public void FixedUpdate()
    {
        if(GameController.Instance.GameStarted && Ground)
        {
            if(ParticlesOnSlip)
            {
                if (m_car.SlipPS != null)
                {
                    Slip = CalculateSlip();

                    // Below 0.7 the wheel turns faster than the car moves; above 5 it turns much
                    // slower than the car moves, as when skidding.
                    if (Slip < 0.7f || Slip > 5f)
                    {
                        m_car.SlipPS.transform.position = transform.position;
                        // The emitter first goes to the wheel center and is then lowered by the
                        // wheel radius in local space, so particles start near the contact point.
                        m_car.SlipPS.transform.localPosition = new Vector3(m_car.SlipPS.transform.localPosition.x, m_car.SlipPS.transform.localPosition.y - m_collider.radius, m_car.SlipPS.transform.localPosition.z);
                        m_car.SlipPS.Emit(1);
                    }
                }
            }
        }

    }

    public float CalculateSlip()
    {
        if(Ground)
        {
            float perimeter = m_collider.radius * 2f * Mathf.PI;
            // Angular velocity is in degrees per second, so dividing by 360 gives turns per
            // second, and multiplying by the circumference gives the rolling speed.
            float rotationVelocity = m_rigidbody2D.angularVelocity / 360f * perimeter;

            float linearVelocity = Vector2.Dot(m_car.transform.right, m_rigidbody2D.velocity);
            
            // Clockwise spin is negative and rolls toward the car's right, hence the sign flip:
            // radius 0.5 at -360 deg/s rolls 3.14 units/s, and a car moving 3.14 forward gives a
            // slip of 1.
            float slip = -1f * linearVelocity / rotationVelocity;

            return slip;
        }

        return 1f;
    }
}
