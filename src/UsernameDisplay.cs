/*
 * Holds only an inspector-assigned UsernameHelper reference; Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsernameDisplay : MonoBehaviour
{
    public UsernameHelper UserNameHelper;

	// Use this for initialization
    [RuntimeInitializeOnLoadMethod]
	void Start ()
    {
    }

}
