/*
 * Disposable, cancellable enumerator over paginator records that exposes a schema, a settable
 * current record and the last exception.
 */
using System;
using System.Collections;
using Melradex.Shared.SchematicsControls.Paginator.Engine;

namespace Melradex.Shared.SchematicsControls.Paginator.Interfaces
{
	public interface IPaginatorDataEnumerator : IEnumerator, IDisposable
	{
		Exception LastException { get; set; }

		Schema Schema { get; }

		object CurrentRecord { get; set; }

		void Cancel();
	}
}
