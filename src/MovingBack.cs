/*
 * Scrolls a row of tiled background copies sideways. StartLeft, StartCenter and StartRight clone
 * center and lay the copies out. Left and right variants also place an end piece at x 0 in the
 * last slot. xMax is half the row width. Update shifts every tile by speed times deltaTime and
 * wraps any that reach ±xMax back by 2·xMax. FinishLeft swaps the next wrapping tile for the left
 * end piece, then removes tiles as they hit the edge until the last one stops the scroll.
 * FinishRight leaves tiles that reach the edge in place.
 */
using UnityEngine;

public class MovingBack : MonoBehaviour
{
	private enum State
	{
		None,
		StartLeft,
		StartCenter,
		StartRight,
		Go,
		Pause, 
		FinishLeftBegin,
		FinishLeftEnd,
		FinishRight,
		Stop
	};

	public GameObject left;
	public GameObject center;
	public GameObject right;
	public int count;
	public float speed;
	public bool isMove;

	private GameObject[]backs = new GameObject[0];
	private float xMax;

	private State state;

	public void SetSpeed(EventArgs args)
	{
		// A zero x is ignored and keeps the previous speed; its sign sets the scroll direction.
		if (args.Vector.x != 0)
		{
			speed = args.Vector.x;
		}
	}

	public void StartLeft(EventArgs args)
	{
		left.SetActive(true);
		center.SetActive(true);
		right.SetActive(false);

		// count clones plus the end piece stored in the last slot.
		backs = new GameObject[count + 1];

		for (int i = 0; i < count; i++)
		{
			GameObject back = GameObject.Instantiate(center);
			back.transform.parent = center.transform.parent;
			backs[i] = back;
		}

		backs[count] = left;

		float width = center.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		// With width 4 and count 3, xMax is 6, so tiles wrap at +6 or -6.
		xMax = 0.5f * count * width;

		float x0 = 0;
		float z = center.transform.localPosition.z;

		for (int i = 0; i < count; i++)
		{
			// The clones extend rightward from the end piece: width 4 and count 3 give 4, 8 and
			// 12.
			backs[i].transform.localPosition = new Vector3(x0 + (i + 1) * width, 0, z);
		}

		backs[count].transform.localPosition = new Vector3(x0, 0, z);

		isMove = true;
	}

	public void StartCenter(EventArgs args)
	{
		left.SetActive(false);
		center.SetActive(true);
		right.SetActive(false);

		backs = new GameObject[count];

		backs[0] = center;
		for (int i = 1; i < count; i++)
		{
			GameObject back = GameObject.Instantiate(center);
			back.transform.parent = center.transform.parent;
			backs[i] = back;
		}

		float width = center.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		xMax = 0.5f * count * width;

		// Centers the row around 0: count 3 and width 4 give -4, 0 and 4. count must be at least 1
		// for backs[0].
		float x0 = -0.5f * width * (count - 1);
		float z = center.transform.localPosition.z;
		for (int i = 0; i < count; i++)
		{
			backs[i].transform.localPosition = new Vector3(x0 + i * width, 0, z);
		}

		isMove = true;
	}

	public void StartRight(EventArgs args)
	{
		left.SetActive(false);
		center.SetActive(true);
		right.SetActive(true);

		backs = new GameObject[count + 1];

		for (int i = 0; i < count; i++)
		{
			GameObject back = GameObject.Instantiate(center);
			back.transform.parent = center.transform.parent;
			backs[i] = back;
		}

		backs[count] = right;

		float width = center.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		xMax = 0.5f * count * width;

		float x0 = 0;
		float z = center.transform.localPosition.z;

		for (int i = 0; i < count; i++)
		{
			// The mirror of StartLeft: the clones sit at -4, -8 and -12 left of the end piece.
			backs[i].transform.localPosition = new Vector3(x0 - (i + 1) * width, 0, z);
		}

		backs[count].transform.localPosition = new Vector3(x0, 0, z);

		isMove = true;
	}

	public void Go(EventArgs args)
	{
		isMove = true;
	}

	public void Stay(EventArgs args)
	{
		isMove = false;
	}

	public void FinishLeft(EventArgs args)
	{
		Debug.Log("FinishLeft");
		state = State.FinishLeftBegin;
	}

	public void FinishRight(EventArgs args)
	{
		state = State.FinishRight;
	}

	private void Update()
	{
		if (isMove && (state != State.Stop))
		{
			float dx = speed * Time.deltaTime;
			float sign = Mathf.Sign(speed);
			float xM = sign * xMax;
			int destroyId = -1;
			bool bDestryLast = false;
			for (int n = 0, count = backs.Length; n < count; n++)
			{
				Transform t = backs[n].transform;
				float x = t.localPosition.x + dx;
				// A tile moves only while the step keeps it strictly inside the limit on the side
				// it is heading to.
				if (((0 <= sign) && (x < xM)) || ((sign < 0) && (xM < x)))
				{
					t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
				}
				else
				{
					switch (state)
					{
						case State.FinishLeftBegin:
							// Установить крайнюю левую декорацию
							left.SetActive(true);
							// The end piece takes the place the wrapped tile would have taken, and
							// the clone is destroyed.
							left.transform.localPosition = new Vector3(x - 2 * xM, t.localPosition.y, t.localPosition.z);
							// Запомнить этот объект для удаления
							GameObject.Destroy(backs[n]);
							backs[n] = left;
							// Установить признак перехода к следующему state
							state = State.FinishLeftEnd;
							break;

						case State.FinishLeftEnd:
							// Only the last such index in a frame is remembered, so at most one
							// tile leaves the array per frame.
							if (n != count - 1)
							{
								destroyId = n;
							}
							GameObject.Destroy(t.gameObject);
							// Удалить последние элементы
							bDestryLast = true;
							if (count == 1)
							{
								isMove = false;
							}
							break;

						case State.FinishRight:
							break;

						default:
							// This compares the field, not the loop local. In left/right layouts
							// slot count holds the end piece, which is dropped instead of wrapped.
							// Center layouts have no such slot, so all tiles wrap.
							if (n != this.count)
							{
								t.localPosition = new Vector3(x - 2 * xM, t.localPosition.y, t.localPosition.z);
							}
							else
							{
								bDestryLast = true;
							}
							break;
					}
				}
			}

			// Moves the destroyed tile's slot to the end so the resize below cuts it off.
			if (destroyId != -1)
			{
				// Обменялись элемент на удаление и последний
				GameObject temp = backs[destroyId];
				backs[destroyId] = backs[backs.Length - 1];
				backs[backs.Length - 1] = temp;
			}
			
			if (bDestryLast)
			{
				int i = backs.Length - 1;
				backs[i].SetActive(false);
				// Deactivates the last slot, then shrinks the array by one.
				System.Array.Resize<GameObject>(ref backs, i);
			}
		}
	}
}
