// Browser-side helpers for the admin screens, called from App's inline scripts and from the
// components through JS interop. Every function is safe to call at any time.
window.peltedorAdminSession = (function () {
    // The same keys TokenStore reads in the WebAssembly client.
    var tokenKeys = ['peltedor-admin-access-token', 'peltedor-admin-refresh-token', 'peltedor-admin-token-expiry'];
    // The keys AdminLoginForm reads for "remember me".
    var rememberedUsernameKey = 'admin-remembered-username';
    var rememberedCheckboxKey = 'admin-remember-checkbox';
    // The last screen context AdminTelemetryContext set; sent along with each error report.
    var context = {};
    var errorLoggingBound = false;

    // Paths are resolved against <base href="/peltedor/">.
    function apiUrl(path) { return new URL('api/' + path, document.baseURI).href; }

    function showError(form, text) {
        var error = form.querySelector('.login-error-message');
        if (!error) return;
        error.textContent = text;
        error.style.display = '';
    }

    // Only a path on this site is followed, so a crafted returnUrl cannot send the user elsewhere.
    function returnTarget() {
        var returnUrl = new URLSearchParams(window.location.search).get('returnUrl') || 'admin/dashboard';
        var target = new URL(returnUrl, document.baseURI);
        return target.origin === window.location.origin ? target.href : new URL('admin/dashboard', document.baseURI).href;
    }

    function submitLogin(form) {
        var username = (form.elements.username.value || '').trim();
        var password = form.elements.password.value || '';
        var remember = form.elements.rememberMe.checked;
        // Both fields are required, as the login endpoint also insists.
        if (!username || !password) {
            showError(form, '사용자명과 비밀번호를 입력하세요.');
            return;
        }

        var button = document.getElementById('admin-login-submit');
        if (button) button.disabled = true;
        fetch(apiUrl('auth/login'), {
            method: 'POST',
            headers: { 'Content-Type': 'application/json' },
            body: JSON.stringify({ username: username, password: password })
        }).then(function (response) {
            if (!response.ok) {
                throw new Error(response.status === 401
                    ? '사용자명 또는 비밀번호가 올바르지 않습니다.'
                    : response.status === 400 ? '사용자명과 비밀번호를 입력하세요.' : '로그인 중 오류가 발생했습니다.');
            }
            return response.json();
        }).then(function (tokens) {
            localStorage.setItem(tokenKeys[0], tokens.accessToken);
            localStorage.setItem(tokenKeys[1], tokens.refreshToken);
            // UTC ticks, as TokenStore.TokenExpiryTicks keeps them (100 ns since 0001-01-01).
            localStorage.setItem(tokenKeys[2], String((Date.now() + tokens.expiresIn * 1000) * 10000 + 621355968000000000));
            if (remember) {
                localStorage.setItem(rememberedUsernameKey, username);
                localStorage.setItem(rememberedCheckboxKey, 'true');
            } else {
                localStorage.removeItem(rememberedUsernameKey);
                localStorage.removeItem(rememberedCheckboxKey);
            }
            // A full load starts the WebAssembly app again, so it reads the new tokens.
            window.location.replace(returnTarget());
        }).catch(function (e) {
            showError(form, e && e.message && e.message.indexOf('Failed to fetch') < 0 ? e.message : '로그인 중 오류가 발생했습니다.');
            if (button) button.disabled = false;
        });
    }

    function report(message, source, stack) {
        try {
            fetch(apiUrl('client-logs'), {
                method: 'POST',
                headers: { 'Content-Type': 'application/json' },
                keepalive: true,
                body: JSON.stringify({
                    message: String(message || '').slice(0, 2000),
                    source: source || '',
                    stack: String(stack || '').slice(0, 4000),
                    url: window.location.href,
                    userAgent: navigator.userAgent,
                    context: context
                })
            }).catch(function () { });
        } catch (e) {
            // Reporting must never raise an error of its own.
        }
    }

    return {
        // Sends uncaught errors and unhandled promise rejections to api/client-logs.
        initErrorLogging: function () {
            if (errorLoggingBound) return;
            errorLoggingBound = true;
            window.addEventListener('error', function (e) {
                report(e.message, (e.filename || '') + ':' + (e.lineno || 0) + ':' + (e.colno || 0), e.error && e.error.stack);
            });
            window.addEventListener('unhandledrejection', function (e) {
                var reason = e.reason || {};
                report(reason.message || String(e.reason), 'unhandledrejection', reason.stack);
            });
        },

        // Posts the login form to api/auth/login instead of submitting it natively, and fills the
        // remember-me checkbox from what was stored at the last login.
        bindLoginForm: function () {
            var form = document.getElementById('admin-login-form');
            if (form && !form.dataset.bound) {
                form.dataset.bound = 'true';
                var remembered = localStorage.getItem(rememberedUsernameKey);
                form.elements.rememberMe.checked = localStorage.getItem(rememberedCheckboxKey) === 'true' && !!remembered;
                if (remembered && !form.elements.username.value) form.elements.username.value = remembered;
                form.addEventListener('submit', function (e) {
                    e.preventDefault();
                    submitLogin(form);
                });
            }
        },

        // Blazor marks the reconnect modal when a lost connection cannot be restored; the page is
        // then reloaded, as the modal's text promises.
        watchReconnect: function () {
            var modal = document.getElementById('components-reconnect-modal');
            if (!modal || modal.dataset.watched) return;
            modal.dataset.watched = 'true';
            new MutationObserver(function () {
                if (modal.classList.contains('components-reconnect-failed') ||
                    modal.classList.contains('components-reconnect-rejected')) {
                    setTimeout(function () { window.location.reload(); }, 1000);
                }
            }).observe(modal, { attributes: true, attributeFilter: ['class'] });
        },

        syncRouteClass: function () {
            document.documentElement.classList.toggle(
                'admin-login-route',
                window.location.pathname.toLowerCase().endsWith('/admin/login'));
        },

        clearAuthToken: function () {
            tokenKeys.forEach(function (key) { localStorage.removeItem(key); });
        },

        hideLoading: function () {
            var overlay = document.getElementById('blazor-loading');
            if (overlay) overlay.classList.remove('show');
        },

        setContext: function (screen, feature, action, step, entity, entityId, dataKey) {
            context = { screen: screen, feature: feature, action: action, step: step, entity: entity, entityId: entityId, dataKey: dataKey };
        }
    };
})();
