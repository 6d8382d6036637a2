// Stand-in for the SnapAndPlug package: pieces with sockets that join face to face.
using System.Collections.Generic;
using UnityEngine;

namespace SnapAndPlug
{
	public class SnapPiece : MonoBehaviour
	{
		public List<SnapSocket> sockets;

		void Awake()
		{
			if (sockets == null || sockets.Count == 0)
				sockets = new List<SnapSocket>(GetComponentsInChildren<SnapSocket>(true));
		}
	}

	public class SnapSocket : MonoBehaviour
	{
		public SnapPiece roomCurrent;
		public SnapSocket socketConnectedTo;
		public bool isConnected;

		void Awake()
		{
			for (Transform t = transform; roomCurrent == null && t != null; t = t.parent)
				roomCurrent = t.GetComponent<SnapPiece>();
		}

		/// <summary>
		/// Turns this socket's piece about the world up axis until the socket faces against
		/// other (forward = -other.forward), moves it so the two sockets meet, and joins both.
		/// </summary>
		public void ConnectByMovingToJoinDoorway(SnapSocket other, int unused, bool unused2)
		{
			Transform piece = roomCurrent.transform;
			Vector3 from = transform.forward;
			Vector3 to = -other.transform.forward;
			float angle = (Mathf.Atan2(to.x, to.z) - Mathf.Atan2(from.x, from.z)) * Mathf.Rad2Deg;
			piece.rotation = Quaternion.AngleAxis(angle, Vector3.up) * piece.rotation;
			piece.position += other.transform.position - transform.position;

			socketConnectedTo = other;
			other.socketConnectedTo = this;
			isConnected = true;
			other.isConnected = true;
		}
	}
}
