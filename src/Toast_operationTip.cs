/*
 * Plays "In" on its Animator at start and "Out" five seconds later; the object is not destroyed.
 */
using UnityEngine;
using System.Collections;


public class Toast_operationTip : MonoBehaviour
{

    IEnumerator Start()
    {
        GetComponent<Animator>().Play("In");
        yield return new WaitForSeconds(5);

        GetComponent<Animator>().Play("Out");
    }
}
