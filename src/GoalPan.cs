/*
 * Turns a vertical swipe on this object into a Goal click. Pan start records the world position,
 * and each pan update compares the vertical travel with activationThreshold, downward when isDown
 * is set and upward otherwise. Hovering toggles the interactive cursor.
 */
using TouchScript.Gestures.Simple;
using UnityEngine;
using System;

public class GoalPan : MonoBehaviour {

    public Goal goal;
    public float activationThreshold = 1.0f;

    public bool isDown = true; //!< В какую сторону происходит смахивание?

    /// <summary>
    /// Zero means no swipe is being tracked; onPanned ignores updates until onPanStarted sets it.
    /// </summary>
    private Vector3 startPosition = Vector3.zero;

    private void OnEnable()
    {
        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<SimplePanGesture>().Panned += onPanned;
    }

    private void OnDisable()
    {
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
    }

    public virtual void onPanStarted(object sender, System.EventArgs e)
    {
        SimplePanGesture gesture = sender as SimplePanGesture;

        startPosition = gesture.WorldTransformCenter; // Запоминаем начальную позицию
    }

    public virtual void onPanned(object sender, System.EventArgs e)
    {
        if (startPosition != Vector3.zero) //!< Если у нас начала нет - нечего и заканчивать
        {
            SimplePanGesture gesture = sender as SimplePanGesture;
            Vector3 position = gesture.WorldTransformCenter; // Запоминаем новую/последнюю позицию

            if (isDown)
            {
                if (activationThreshold < startPosition.y - position.y) //!< Если вниз - закрываем панель
                {
                    // Resetting the start makes one swipe fire at most one click; e.g. threshold
                    // 1, start y 3 and current y 1.8 give 1.2, which clicks.
                    startPosition = Vector3.zero; // Начало закрываем

                    goal.Click(); // "Щёлкаем"
                }
                return;
            }
            else
            {
                if (activationThreshold < position.y - startPosition.y) //!< Если вверх - закрываем панель
                {
                    startPosition = Vector3.zero; // Начало закрываем

                    goal.Click(); // "Щёлкаем"
                }
            }
        }
    }


    void OnMouseEnter()
    {
        CustomCursor.SetIsInteractiveStatic(true);
    }

    void OnMouseExit()
    {
        CustomCursor.SetIsInteractiveStatic(false);
    }
}
