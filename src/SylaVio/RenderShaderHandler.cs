/*
 * Declares a render handler that gets a delegate through Init and reports scale and viewport
 * changes to it. The handler also receives start, end, per-frame image rendering and scale
 * updates, and exposes a name.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace SylaVio {
    public interface IRenderShaderDelegate
    {
        void OnScaleChanged(float scale);
        void OnChangeViewport(Rect viewport);
    }

    public interface IRenderShaderHandler
    {
        void Init(IRenderShaderDelegate renderDelegate);
        void OnStart();
        void OnEnd();
        void OnRenderImage(RenderTexture src, RenderTexture dest);
        void OnScaleUpdated(float scale);
        string GetName();
    }

}
