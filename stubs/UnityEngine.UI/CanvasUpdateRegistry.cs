// Stand-in for UnityEngine.UI.CanvasUpdateRegistry (Unity UI); queues the elements to rebuild and rebuilds them when the canvases update.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class CanvasUpdateRegistry
    {
        private static CanvasUpdateRegistry s_Instance;

        private bool m_PerformingGraphicUpdate;
        private readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();

        // Like Unity, the queued rebuilds run whenever the canvases are about to render.
        protected CanvasUpdateRegistry()
        {
            Canvas.willRenderCanvases += PerformUpdate;
        }

        public static CanvasUpdateRegistry instance
        {
            get { return s_Instance ?? (s_Instance = new CanvasUpdateRegistry()); }
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            if (element == null || instance.m_PerformingGraphicUpdate || instance.m_GraphicRebuildQueue.Contains(element))
                return;
            instance.m_GraphicRebuildQueue.Add(element);
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            instance.m_GraphicRebuildQueue.Remove(element);
        }

        private static bool ObjectValidForUpdate(ICanvasElement element)
        {
            return element != null && !element.IsDestroyed();
        }

        // Runs the queued graphic rebuilds, stage by stage (nothing queues a layout rebuild).
        private void PerformUpdate()
        {
            m_PerformingGraphicUpdate = true;
            var graphics = m_GraphicRebuildQueue.ToArray();
            for (int i = (int)CanvasUpdate.PreRender; i < (int)CanvasUpdate.MaxUpdateValue; i++)
                foreach (var element in graphics)
                    if (ObjectValidForUpdate(element))
                        element.Rebuild((CanvasUpdate)i);
            foreach (var element in graphics)
                if (ObjectValidForUpdate(element))
                    element.GraphicUpdateComplete();
            m_GraphicRebuildQueue.Clear();
            m_PerformingGraphicUpdate = false;
        }
    }
}
