/*
 * Coroutine that retries a subclass-made operation until it succeeds. Each attempt calls
 * CreateTask, mirrors the operation's progress, and calls UpdateTask every frame. On error it
 * calls TaskError and then idles, yielding each frame, until isRun is set true again. isDone is
 * set only when an attempt finishes with no error.
 */
using System.Collections;

namespace PackTool
{
    public abstract class TryAgainTask : ASyncOperation
    {
        public string Name
        {
            get;
            protected set;
        }

        public ASyncOperation Current
        {
            get;
            protected set;
        }

        /// <summary>
        /// Retry switch: Begin clears it at the start of every attempt, so another attempt runs
        /// only after someone sets it back to true.
        /// </summary>
        public bool isRun = true;

        public TryAgainTask(string name)
        {
            Name = name;
        }

        public IEnumerator Begin()
        {
            isRun = true;
            while (true)
            {
                if (!isRun)
                {
                    yield return 0;
                    continue;
                }

                // Progress goes back to 0 for each new attempt.
                progress = 0;
                isRun = false;
                Current = CreateTask();
                while (!Current.isDone)
                {
                    progress = Current.progress;
                    UpdateTask(Current);
                    yield return 0;
                }
                // A failed attempt never sets isDone, so code waiting on isDone keeps waiting
                // until a retry succeeds.
                if (!string.IsNullOrEmpty(Current.error))
                {
                    TaskError(Current);
                }
                else
                {
                    isDone = true;
                    yield break;
                }
            }           
        }

        public abstract ASyncOperation CreateTask();
        public abstract void UpdateTask(ASyncOperation task);
        public abstract void TaskError(ASyncOperation task);
    }
}
