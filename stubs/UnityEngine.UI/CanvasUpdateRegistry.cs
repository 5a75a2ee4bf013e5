// Stand-in for UnityEngine.UI.CanvasUpdateRegistry (Unity UI); queues the elements to rebuild and rebuilds them when the canvases update.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class CanvasUpdateRegistry
    {
        private static CanvasUpdateRegistry s_Instance;

        private bool m_PerformingLayoutUpdate;
        private bool m_PerformingGraphicUpdate;
        private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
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

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            TryRegisterCanvasElementForLayoutRebuild(element);
        }

        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (element == null || instance.m_PerformingLayoutUpdate || instance.m_LayoutRebuildQueue.Contains(element))
                return false;
            instance.m_LayoutRebuildQueue.Add(element);
            return true;
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            TryRegisterCanvasElementForGraphicRebuild(element);
        }

        public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            if (element == null || instance.m_PerformingGraphicUpdate || instance.m_GraphicRebuildQueue.Contains(element))
                return false;
            instance.m_GraphicRebuildQueue.Add(element);
            return true;
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            instance.m_LayoutRebuildQueue.Remove(element);
            instance.m_GraphicRebuildQueue.Remove(element);
        }

        public static bool IsRebuildingLayout() { return instance.m_PerformingLayoutUpdate; }
        public static bool IsRebuildingGraphics() { return instance.m_PerformingGraphicUpdate; }

        private static bool ObjectValidForUpdate(ICanvasElement element)
        {
            return element != null && !element.IsDestroyed();
        }

        // Runs the queued layout rebuilds, then the graphic rebuilds, stage by stage.
        private void PerformUpdate()
        {
            var self = this;

            self.m_PerformingLayoutUpdate = true;
            var layout = self.m_LayoutRebuildQueue.ToArray();
            for (int i = 0; i <= (int)CanvasUpdate.PostLayout; i++)
                foreach (var element in layout)
                    if (ObjectValidForUpdate(element))
                        element.Rebuild((CanvasUpdate)i);
            foreach (var element in layout)
                if (ObjectValidForUpdate(element))
                    element.LayoutComplete();
            self.m_LayoutRebuildQueue.Clear();
            self.m_PerformingLayoutUpdate = false;

            self.m_PerformingGraphicUpdate = true;
            var graphics = self.m_GraphicRebuildQueue.ToArray();
            for (int i = (int)CanvasUpdate.PreRender; i < (int)CanvasUpdate.MaxUpdateValue; i++)
                foreach (var element in graphics)
                    if (ObjectValidForUpdate(element))
                        element.Rebuild((CanvasUpdate)i);
            foreach (var element in graphics)
                if (ObjectValidForUpdate(element))
                    element.GraphicUpdateComplete();
            self.m_GraphicRebuildQueue.Clear();
            self.m_PerformingGraphicUpdate = false;
        }
    }
}
