/*
 * Declares the page-state contracts: a disposable base with navigation, initialization and
 * page-access methods, extended with a WPF DependencyObject.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace Integrator
{
    public interface IBasePageType : IBaseState, IDisposable
    {
        DependencyObject Dependency { get; }
    }

    public interface IBaseState : IDisposable
    {
        void Navigate();
        void BeforeNavigateOnNextPage();
        void DownloadComplete();
        void Inicialize();
        void AfterCreate();
        object GetPage();
    }
}
