using UnityEngine;

// Stand-in for the soldier prefab's PlayMaker graphs (assets, not rebuilt). On every soldier the camera
// rig keeps a world rotation of its own, so the Look's angles are the world angles that PlayerNode gives
// it (SetFacingAngle beside the body's yaw). For the local soldier, while it lives, the aim graph casts
// the ray through the crosshair into the aim FSM's "HitPoint" and "HitObject", and the move graph walks
// the body along the direction FSM's "InputVector" at "InputMagnitude" times a walking speed. It also
// takes the animator controller's exits from the states that the code enters and waits to leave: a grenade
// throw goes back to idle when its clip ends (a clip here lasts one normalized time), and the knock-down
// lies down at its end, gets up once "IsDown" is cleared and stands in idle after that (the states it
// goes to by itself carry the hashes that PlayerNode.MOTION gives them, which the code compares).
public class SoldierGraphs : MonoBehaviour
{
	const float WalkSpeed = 3f;

	void LateUpdate()
	{
		PlayerNode node = GetComponent<PlayerNode>();
		node.m_transCameraBase.rotation = Quaternion.identity;
		Animator animator = GetComponent<Animator>();
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		bool ended = state.normalizedTime >= 1f;
		if (ended && state.IsName("Monster_Hit_To_Down"))
			animator.CrossFade((int)PlayerNode.MOTION.Monster_Down_Idle, 0f);
		else if (state.nameHash == (int)PlayerNode.MOTION.Monster_Down_Idle && !animator.GetBool("IsDown"))
			animator.CrossFade((int)PlayerNode.MOTION.Monster_Down_To_Stand, 0f);
		else if (ended && (state.nameHash == (int)PlayerNode.MOTION.Monster_Down_To_Stand || state.IsName("Rifle_Grenade_Throw_Single")
			|| state.IsName("Rifle_Grenade_Throw_Single2") || state.IsName("Rifle_Grenade_Throw_Single3")))
			animator.CrossFade("Idle And Rotate Blend Tree", 0f);
		if (!node.photonView.isMine || node.IsDead())
			return;

		Transform eye = Camera.main != null ? Camera.main.transform : node.FSM_Aim.transform;
		RaycastHit hit;
		bool found = Physics.Raycast(eye.position, eye.forward, out hit, 1000f);
		node.FSM_Aim.FsmVariables.GetFsmVector3("HitPoint").Value = found ? hit.point : eye.position + eye.forward * 1000f;
		node.FSM_Aim.FsmVariables.GetFsmGameObject("HitObject").Value = found ? hit.collider.gameObject : null;

		Vector3 walk = node.FSM_Direction.FsmVariables.GetFsmVector3("InputVector").Value;
		walk.y = 0f;
		if (walk.sqrMagnitude > 0f)
			transform.position += walk.normalized * node.FSM_Direction.FsmVariables.GetFsmFloat("InputMagnitude").Value * WalkSpeed * Time.deltaTime;
	}
}
