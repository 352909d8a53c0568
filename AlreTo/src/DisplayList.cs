/*
 * Records what the BuildDisplayList handlers draw into an OpenGL display list, then replays that
 * list on later Execute calls until Invalidate marks it stale. The first Execute, and each one
 * after Invalidate, records the list with CompileAndExecute, so that frame is drawn while it is
 * being recorded. DrawWithoutCaching makes every Execute record the list again. Dispose frees the
 * list ID, and a later Execute allocates a new one.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace AlreTo
{
    public class DisplayList : IDisposable
    {
        /// <summary>
        /// Starts true so the first Execute records the list before any CallList uses the ID.
        /// </summary>
        private bool _rebuildDisplayList = true;
        /// <summary>
        /// -1 means no display list ID is allocated.
        /// </summary>
        private int _displayListId = -1;

        public DisplayList()
        {
            DrawWithoutCaching = false;
        }

        public event Action BuildDisplayList;

        public bool DrawWithoutCaching { get; set; }

        public void Invalidate()
        {
            _rebuildDisplayList = true;
        }

        public void Execute()
        {
            if (DrawWithoutCaching)
            {
                RebuildDisplayList();
            }
            else
            {
                RebuildIfNeededAndDisplay();
            }
        }

        public void Dispose()
        {
            if (_displayListId >= 0)
            {
                GL.DeleteLists(_displayListId, 1);
                _displayListId = -1;
            }
        }

        private void RebuildIfNeededAndDisplay()
        {
            if (_rebuildDisplayList)
            {
                RebuildDisplayList();
                _rebuildDisplayList = false;
            }
            else
            {
                // Replays the recorded commands without calling the BuildDisplayList handlers.
                GL.CallList(_displayListId);
            }
        }

        private void RebuildDisplayList()
        {
            // If we have never used this display list before, or if it has been released,
            // then allocate a display list ID for it.
            if (_displayListId < 0)
            {
                _displayListId = GL.GenLists(1);
            }

            // Build the Display List
            GL.NewList(_displayListId, ListMode.CompileAndExecute);
            if (BuildDisplayList != null)
            {
                BuildDisplayList();
            }
            GL.EndList();
        }
    }
}
