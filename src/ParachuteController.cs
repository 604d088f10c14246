/*
 * Keeps a parachuting enemy inactive until this trigger touches an object tagged "scene". On
 * enable it untags the enemy's rigidbodies. On landing it removes the falling body, collider and
 * parachute, enables navigation, AI, damage and attack, retags the bodies "Flesh", detaches the
 * enemy and destroys this carrier.
 */
using UnityEngine;
using UnityEngine.AI;

public class ParachuteController : MonoBehaviour
{

    public NavMeshAgent agent;
    public AI ai;
    public Rigidbody rigidBody;
    public CharacterDamage characterDamage;

    public GameObject parachute;

    public BoxCollider collider;

    public NPCAttack npcAttack;
    public Transform Enemy;
    Rigidbody[] bodies;

    private void OnEnable()
    {
        bodies = Enemy.GetComponentsInChildren<Rigidbody>();

        if (bodies.Length > 1)
        {
            foreach (var item in bodies)
            {
                item.tag = "Untagged";
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        print("isCollison");
        if (other.gameObject.tag == "scene")
        {
            Destroy(GetComponent<Rigidbody>());
            Destroy(collider);
            Destroy(parachute);
            agent.enabled = true;
            ai.enabled = true;
            characterDamage.enabled = true;
            npcAttack.enabled = true;

            if (bodies.Length > 1)
            {
                foreach (var item in bodies)
                {
                    item.tag = "Flesh";
                }

            }
            
            // The enemy is detached before Destroy(gameObject), because destroying a parent also
            // destroys its children.
            Enemy.parent = null;
          
           
            Destroy(gameObject);
           
           
          


        }

    }
}
