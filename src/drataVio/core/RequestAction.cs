using System.Runtime.Serialization;
using drataVio.core.caching;
using System.Collections.Generic;
using System;

namespace drataVio.core {
	/**
         * generic поле нужно для того, чтобы при десериализации точно знать в какой
         * конкретный тип нужно вставлять значения
         */
	public interface RequestAction<T> : SocketHttpCacheable where T : AResult {
		/// <summary>
		/// The binder limits and maps the types used when the response JSON is deserialized into T.
		/// </summary>
		SerializationBinder GetBinder();

		string GetName();

		Dictionary<string, string> GetFields();

		Dictionary<string, string> GetHeaders();

		/// <summary>
		/// Fields are kept as strings, so the int and bool overloads exist to keep their JSON form
		/// as numbers and booleans.
		/// </summary>
		void AddField(string fieldName, string value);

		// перегрузки для немолекулярных типов из json [Int, Boolean]
		void AddField(string fieldName, int value);

		void AddField(string fieldName, bool value);

		void AddHeader(string headerName, string value);

		HttpMethod GetHttpMethod();

		/// <summary>
		/// Transport failures go here, JSON parsing failures go to OnJsonError, and a parsed server
		/// error goes to OnError.
		/// </summary>
		void OnHttpError(SocketConnection.HttpSocketResponse response);

		void OnJsonError(Exception exception);

		void OnError(Response<T> response);

		/// <summary>
		/// Called only with a response that parsed into T and reports success.
		/// </summary>
		void OnSuccess(Response<T> response);
	}
}
