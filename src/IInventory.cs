/*
 * Declares an Initialize method returning IEnumerator so it can run as a coroutine.
 */
using System.Collections;

public interface IInventory
{
	IEnumerator Initialize();
}
