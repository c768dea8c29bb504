using System;
using System.Collections.Generic;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace rCloud.Common
{
    /// <summary>
    /// Serves an MVVM Light SimpleIoc container as a CommonServiceLocator.IServiceLocator; a
    /// failed lookup comes out as ActivationException.
    /// </summary>
    public class SimpleIocServiceLocator : ServiceLocatorImplBase
    {
        private readonly SimpleIoc _container;

        public SimpleIocServiceLocator(SimpleIoc container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? _container.GetInstance(serviceType) : _container.GetInstance(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.GetAllInstances(serviceType);
        }
    }
}
