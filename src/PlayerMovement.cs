using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	[SerializeField] private float m_MaxSpeed = 10f;
	[SerializeField] private float m_JumpForce = 400f;
	[SerializeField] private bool m_AirControl = false;
	[SerializeField] private LayerMask m_WhatIsGround;
	[SerializeField] private string groundParameter = "Ground";
	[SerializeField] private string xSpeedPar = "hSpeed";
	[SerializeField] private string ySpeedPar = "vSpeed";
	public Transform m_GroundCheck;

	const float k_GroundedRadius = .2f;
	private bool m_Grounded;

	public bool m_FacingRight = true;

	private Animator m_Anim;
	private Rigidbody2D m_Rigidbody2D;

	Vector3 v_faceRight = new Vector3(0, 0, 0);
	Vector3 v_faceLeft = new Vector3(0, 180, 0);

	private void Awake ()
	{
		m_Anim = GetComponent<Animator>();
		m_Rigidbody2D = GetComponent<Rigidbody2D>();
		// This replaces any inspector value, so the prefab needs a child named GroundCheck or
		// FixedUpdate throws.
		m_GroundCheck = transform.Find("GroundCheck");
	}

	private void FixedUpdate ()
    {
		m_Grounded = false;

		Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
		foreach (Collider2D c in colliders) {
			// The player's own collider is ignored, so only other ground-layer colliders count as
			// ground.
			if (c.gameObject != gameObject)
				m_Grounded = true;
		}

		m_Anim.SetBool(groundParameter, m_Grounded);
		m_Anim.SetFloat(ySpeedPar, m_Rigidbody2D.velocity.y);
	}


	public void Move(float _move, bool _jump){
		//only control the player if grounded or airControl is enabled
		if (m_Grounded || m_AirControl)
		{
			// The Speed animator parameter is set to the absolute value of the horizontal input.
			m_Anim.SetFloat(xSpeedPar, Mathf.Abs(_move));

			// Move the character
			m_Rigidbody2D.velocity = new Vector2(_move * m_MaxSpeed, m_Rigidbody2D.velocity.y);

			// If the input is moving the player right and the player is facing left...
			if (_move > 0 && !m_FacingRight)
			{
				// ... flip the player.
				Flip();
			}
			// Otherwise if the input is moving the player left and the player is facing right...
			else if (_move < 0 && m_FacingRight)
			{
				// ... flip the player.
				Flip();
			}
		}
		// If the player should jump...
		if (m_Grounded && _jump && m_Anim.GetBool(groundParameter))
		{
			// Add a vertical force to the player.
			m_Grounded = false;
			// Both flags are cleared at once, so a second Move before the next FixedUpdate cannot
			// add the jump force again.
			m_Anim.SetBool(groundParameter, false);
			m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
		}
	}

	private void Flip ()
	{
		// Switch the way the player is labelled as facing.
		m_FacingRight = !m_FacingRight;

		// Facing is flipped by a 0 or 180 degree Y rotation rather than negative scale, so child
		// objects turn with the body.
		if(m_FacingRight)
			transform.eulerAngles = v_faceRight;
		else
			transform.eulerAngles = v_faceLeft;
	}
}
