// for uGUI(from 4.6)

using System;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UniRx
{
    public static class UnityGraphicExtensions
    {
        /// <summary>
        /// Each subscription registers its own handler on the Graphic and emits Unit.Default
        /// whenever the layout is marked dirty; disposing the subscription unregisters it.
        /// </summary>
        public static IObservable<Unit> DirtyLayoutCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                // The handler is kept in a local so that the exact same delegate instance reaches
                // Unregister, which lets the removal find it.
                UnityAction registerHandler = () => observer.OnNext(Unit.Default);
                graphic.RegisterDirtyLayoutCallback(registerHandler);

                return Disposable.Create(() =>
                {
                    graphic.UnregisterDirtyLayoutCallback(registerHandler);
                });
            });
        }

        /// <summary>
        /// Follows the same pattern as the layout version, for material dirty callbacks.
        /// </summary>
        public static IObservable<Unit> DirtyMaterialCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction registerHandler = () => observer.OnNext(Unit.Default);
                graphic.RegisterDirtyMaterialCallback(registerHandler);

                return Disposable.Create(() =>
                {
                    graphic.UnregisterDirtyMaterialCallback(registerHandler);
                });
            });
        }

        /// <summary>
        /// Follows the same pattern again, for vertex dirty callbacks; none of these observables
        /// ever completes on its own, and each ends only when disposed.
        /// </summary>
        public static IObservable<Unit> DirtyVerticesCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction registerHandler = () => observer.OnNext(Unit.Default);
                graphic.RegisterDirtyVerticesCallback(registerHandler);

                return Disposable.Create(() =>
                {
                    graphic.UnregisterDirtyVerticesCallback(registerHandler);
                });
            });
        }
    }
}
