using System;
using System.Collections.Generic;
#region using

#endregion

namespace gandalf
{
	[Serializable]
	public class hbBaseConfig : IDisposable
	{
		protected Dictionary<string, string> _config_data;
		/// <summary>
		/// Not serialized, so it is null after deserialization. The _debug wrappers return early in
		/// that case.
		/// </summary>
		[NonSerialized] protected nmTools _tools;
		protected bool disposed;

		#region конструкторы

		internal hbBaseConfig(nmTools tools)
		{
			_tools = tools;

			Init_Variables();
		}

		#endregion

		#region init_variables

		private void Init_Variables()
		{
			if (_config_data == null)
				_config_data = new Dictionary<string, string>();
			else
				_config_data.Clear();
		}

		#endregion

		#region dispose

		// Implement IDisposable.
		// Do not make this method virtual.
		// A derived class should not be able to override this method.
		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!disposed)
			{
				// Note disposing has been done.
				disposed = true;
			}
		}

		// Use C# destructor syntax for finalization code.
		// This destructor will run only if the Dispose method
		// does not get called.
		// It gives your base class the opportunity to finalize.
		// Do not provide destructors in types derived from this class.
		~hbBaseConfig()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}

		#endregion

		#region add

		/// <summary>
		/// Добавляет или обновляет значение параметра по ключу name
		/// </summary>
		/// <param name="name">Имя параметра</param>
		/// <param name="value">Значение параметра</param>
		/// <param name="is_save">Сохранит ли конфигурацию</param>
		public void Add(string name, string value, bool is_save = false)
		{
			// The lock object is static, so every instance of this class and its subclasses shares
			// one lock. Saving always runs after the lock is released.
			lock (locker_data)
			{
				if (!_config_data.ContainsKey(name))
				{
					_config_data.Add(name, value);
				}
				else
				{
					_config_data[name] = value;
				}
			}
			// Если сказали сохранить
			if (is_save)
				Save_Config();
		}

		public void Add_Field(string name, string value, bool is_save = false)
		{
			string f = name;
			if (string.IsNullOrWhiteSpace(f))
				return;
			f = f.Replace("_", "*");
			lock (locker_data)
			{
				if (!_config_data.ContainsKey(f))
				{
					_config_data.Add(f, value);
				}
				else
				{
					_config_data[f] = value;
				}
			}
			// Если сказали сохранить
			if (is_save)
				Save_Config();
		}

		/// <summary>
		/// Always saves, unlike Add and Add_Field.
		/// </summary>
		public void Add_Secure(string name, string value)
		{
			lock (locker_data)
			{
				if (!_config_data.ContainsKey(name))
				{
					_config_data.Add(name, nmTools.base64_encode(value));
				}
				else
				{
					_config_data[name] = nmTools.base64_encode(value);
				}
			}
			// Сохраняем только так
			Save_Config();
		}

		#endregion

		#region clear

		public void Clear_Config()
		{
			lock (locker_data)
			{
				_config_data.Clear();
			}
		}

        public void Remove_Item(string name)
        {
            lock (locker_data)
            {
                if (_config_data.ContainsKey(name))
                {
                    _config_data.Remove(name);
                }
            }
        }

        #endregion

        #region get

        public string GetValue(string name, string default_string = "")
		{
			var res = string.Empty;
			lock (locker_data)
			{
				if (_config_data.ContainsKey(name))
					res = _config_data[name];
			}
			// A stored value that is only whitespace counts as absent, and the default is
			// returned.
			if (string.IsNullOrWhiteSpace(res))
				res = default_string;
			return res;
		}

		public string GetValueField(string name, string default_string = "", bool is_secure = false)
		{
			var n = name;
			if (string.IsNullOrWhiteSpace(n))
				return default_string;
			n = n.Replace("_", "*");
			if (!is_secure)
			{
				string res = string.Empty;
				lock (locker_data)
				{
					if (_config_data.ContainsKey(n))
						res = _config_data[n];
				}
				if (string.IsNullOrWhiteSpace(res))
					res = default_string;
				return res;
			}
			// n is already mapped, so the "__" check in GetValue_Secure changes nothing further. A
			// missing key returns "" rather than default_string.
			return GetValue_Secure(n);
		}

		/// <summary>
		/// Получить расшифрованное значение Secure
		/// </summary>
		/// <param name="name">Имя параметра</param>
		/// <returns>Расшифрованное значение ключа</returns>
		public string GetValue_Secure(string name)
		{
			// A missing key and a value that fails to decode both give an empty string.
			var res = string.Empty;
			var it = name;
			// Only names that both start and end with "__" have "_" mapped to "*", matching keys
			// written by Add_Field. "__a__" is looked up as "**a**", while "a_b" stays as it is.
			if (name.StartsWith("__") && name.EndsWith("__"))
				it = name.Replace("_", "*");

			lock (locker_data)
			{
				if (_config_data.ContainsKey(it))
				{
					try
					{
						res = nmTools.base64_decode(_config_data[it]);
					}
					catch (Exception ee)
					{
						_debug(ee);
						res = "";
					}
				}
			}
			return res;
		}

		/// <summary>
		/// The default -100000 means no default: a missing, blank or non-numeric value then yields
		/// null. A stored null converts to 0.
		/// </summary>
		public int? GetValue_Integer(string name, int default_value = -100000)
		{
			var res = string.Empty;
			var it = name;
			if (name.StartsWith("__") && name.EndsWith("__"))
				it = name.Replace("_", "*");

			lock (locker_data)
			{
				if (_config_data.ContainsKey(it))
				{
					res = _config_data[it];
				}
			}
			int? t = null;
			try
			{
				// Convert.ToInt32 throws on an empty string, so a missing key is logged here as an
				// exception.
				t = Convert.ToInt32(res);
			}
			catch (Exception ee)
			{
				_debug(ee);
				t = null;
			}
			if (!t.HasValue && default_value != -100000)
			{
				t = default_value;
			}
			return t;
		}

		public bool? GetValueBoolean(string name, bool deafult_value = false)
		{
			bool? res = deafult_value;
			var it = name;
			if (name.StartsWith("__") && name.EndsWith("__"))
				it = name.Replace("_", "*");

			lock (locker_data)
			{
				if (!_config_data.ContainsKey(it))
				{
					return res;
				}
				var value = _config_data[it];
				// если пусто возвращаем false
				if (string.IsNullOrEmpty(value))
					return false;
				try
				{
					// Accepts "true" or "false" in any letter case. "1" or "yes" throws and yields
					// false.
					res = Convert.ToBoolean(value);
				}
				catch (Exception ee)
				{
					_debug(ee);
					res = false;
				}
			}
			return res;
		}
		#endregion

		#region save_load

		/// <summary>
		/// Empty here, so the Save_Config calls in the Add methods only act in a subclass that
		/// overrides it.
		/// </summary>
		public virtual void Save_Config()
		{
		}

		public virtual void Load_Config()
		{
		}

		#endregion

		#region sys

		protected void _debug(string res)
		{
			if (_tools == null)
				return;
			try
			{
				_tools._debug(res);
			}
			catch { }
		}

		protected void _debug(Exception ee)
		{
			if (_tools == null)
				return;
			try
			{
				_tools._debug(ee);
			}
			catch { }
		}
		#endregion depug
		
		#region fields

		// Объект блокировки обращения к полю
		[NonSerialized] private static readonly object locker_data = new object();

		#endregion
	}
}
