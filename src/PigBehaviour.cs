/*
 * Moves a rigidbody pig along AtoB, a path of unit steps from end A to end B, and back again.
 * TriggerPig starts a trip from the current end. Each step sets a velocity and a direction flag,
 * and FixedUpdate snaps the pig into place after one unit. CheckMovement then starts the next
 * step, or stops at the end and begins a 4 s cooldown.
 */
using UnityEngine;
using System.Collections;

public class PigBehaviour : MonoBehaviour {

  public Vector3[] AtoB;
  private bool moveToA = false;
  /// <summary>
  /// This stays true for the whole trip and the cooldown, so TriggerPig does nothing until
  /// PigCooldown clears it.
  /// </summary>
  public bool pigIsMoving = false;
  private float pigCooldown = 4f;
  public bool inA;

  public Rigidbody rb;
  private float speed = 6f;
  /// <summary>
  /// This is the position at the start of the current step; FixedUpdate measures the one-unit
  /// distance from it.
  /// </summary>
  private Vector3 startingPoint;
  private int step;
  private bool movingUp = false;
  private bool movingDown = false;
  private bool movingLeft = false;
  private bool movingRight = false;

  // Use this for initialization
  void Start () {
  	inA = true;
  	this.rb = GetComponent<Rigidbody>();
  }

  // Update is called once per frame
  void Update () {
  }

  void CheckMovement() {
    // With three steps, a trip to B runs steps 0, 1, 2 and stops at 2; a trip to A runs 2, 1, 0.
    if ((!moveToA && step == AtoB.Length - 1) || (moveToA && step == 0)) {
    	if (moveToA) 
    	  inA = true;
    	else
    	  inA = false;
    	
    	rb.velocity = Vector3.zero;
    	StartCoroutine(PigCooldown());
    }
    else if (moveToA) {
    	step--;
    	MoveToA ();
    }
    else {
      step++;
      MoveToB ();
    }
  }

  void FixedUpdate () {
  	if (movingUp) {
  	  if (transform.position.z > startingPoint.z + 1) {
  	  	movingUp = false;
  	  	// Snapping to exactly one unit keeps rounding errors from building up across steps.
  	  	transform.position = startingPoint + Vector3.forward;
  	  	CheckMovement();
  	  	return;
  	  }
  	}
  	if (movingDown) {
  	  if (transform.position.z < startingPoint.z - 1) {
  	  	movingDown = false;
  	  	transform.position = startingPoint + Vector3.back;
  	  	CheckMovement();
  	  	return;
  	  }
  	}
  	if (movingLeft) {
  	  if (transform.position.x < startingPoint.x - 1) {
  	  	movingLeft = false;
  	  	transform.position = startingPoint + Vector3.left;
  	  	CheckMovement();
  	  	return;
  	  }
  	}
  	if (movingRight) {
  	  if (transform.position.x > startingPoint.x + 1) {
  	  	movingRight = false;
  	  	transform.position = startingPoint + Vector3.right;
  	  	CheckMovement();
  	  	return;
  	  }
  	}

  }

  public void TriggerPig() {
  	if (!pigIsMoving) {
  	  if (inA) {
  	  	moveToA = false;
  	  	step = 0;
  	  	MoveToB ();
  	  }
  	  else {
  	    moveToA = true;
  	    step = AtoB.Length - 1;
  	    MoveToA ();
  	  }
  	  pigIsMoving = true;
  	}
  }

  void MoveToB() {
  	BooleanMoveTo (AtoB [step]);
  	startingPoint = gameObject.transform.position;
  	rb.velocity = AtoB [step] * speed;
  	RotatePig (AtoB[step]);
  }

  void MoveToA() {
  	BooleanMoveTo (AtoB [step] * -1);
  	startingPoint = gameObject.transform.position;
  	rb.velocity = AtoB [step] * speed * -1;
  	RotatePig (AtoB[step] * -1);
  }

  IEnumerator PigCooldown() {
  	yield return new WaitForSeconds (pigCooldown);
  	pigIsMoving = false;
  }

  /// <summary>
  /// Components are compared exactly, so each step needs x or z equal to ±1. z is checked first.
  /// </summary>
  void BooleanMoveTo(Vector3 v) {
  	if (v.z == 1)
  		movingUp = true;
    else if (v.z == -1)
    	movingDown = true;
  	else if (v.x == 1)
  		movingRight = true;
  	else if (v.x == -1)
  		movingLeft = true;
  }

  /// <summary>
  /// x is checked before z: +x faces 180, -x faces 0, +z faces 90 and -z faces -90 degrees of yaw.
  /// </summary>
  void RotatePig(Vector3 v) {
    if (v.x == 1)
  	  transform.rotation = Quaternion.Euler (transform.eulerAngles.x, 180, transform.eulerAngles.z);
  	else if (v.x == -1)
  	  transform.rotation = Quaternion.Euler (transform.eulerAngles.x, 0, transform.eulerAngles.z);
  	else if (v.z == 1)
  	  transform.rotation = Quaternion.Euler (transform.eulerAngles.x, 90, transform.eulerAngles.z);
  	else if (v.z == -1)
  	  transform.rotation = Quaternion.Euler (transform.eulerAngles.x, -90, transform.eulerAngles.z);
  }
}
