/*
 * Stand-in for the platform's native client library (dll\flgsplib.dll), which is not here.
 * FL_Command posts the request to the platform stand-in (stubs/Platform) at
 * http://<host>:<port>/flgsp/<tradecode> and copies its reply into the caller's buffer. The host
 * is the one FL_Init or FL_InitServer names; the port is FL_InitServer's, else the environment
 * variable FLGSP_PORT, else 8090.
 */
#include <netdb.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

static char host[256] = "127.0.0.1";
static int port = 0;
static int last_error = 0;
static char last_text[512] = "";

static int current_port(void)
{
    const char *env = getenv("FLGSP_PORT");
    return port > 0 ? port : env ? atoi(env) : 8090;
}

static int fail(int code, const char *text)
{
    last_error = code;
    snprintf(last_text, sizeof last_text, "%s %s:%d", text, host, current_port());
    return code;
}

void FL_Init(const char *ip)
{
    snprintf(host, sizeof host, "%s", ip);
}

void FL_InitServer(const char *ip, int server_port)
{
    FL_Init(ip);
    port = server_port;
}

/* Copies the last error's text into errortext and returns its code (0: no error). */
int FL_GetError(char *errortext, int buffsize)
{
    if (buffsize > 0)
    {
        snprintf(errortext, buffsize, "%s", last_error ? last_text : "");
    }
    return last_error;
}

static int send_all(int fd, const char *data, size_t len)
{
    while (len > 0)
    {
        ssize_t sent = send(fd, data, len, 0);
        if (sent <= 0)
        {
            return -1;
        }
        data += sent;
        len -= (size_t)sent;
    }
    return 0;
}

int FL_Command(const char *tradecode, const char *request, char *response, int buffsize)
{
    char head[512], port_text[16];
    struct addrinfo hints, *addr;
    char *reply = NULL, *body;
    size_t size = 0, len = strlen(request);
    ssize_t got;
    int fd, status = 0, head_len;

    snprintf(port_text, sizeof port_text, "%d", current_port());
    memset(&hints, 0, sizeof hints);
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port_text, &hints, &addr) != 0)
    {
        return fail(1, "平台地址无法解析");
    }
    fd = socket(addr->ai_family, addr->ai_socktype, addr->ai_protocol);
    if (fd < 0 || connect(fd, addr->ai_addr, addr->ai_addrlen) != 0)
    {
        freeaddrinfo(addr);
        if (fd >= 0)
        {
            close(fd);
        }
        return fail(2, "连接平台失败");
    }
    freeaddrinfo(addr);

    head_len = snprintf(head, sizeof head,
                        "POST /flgsp/%s HTTP/1.0\r\nHost: %s\r\nContent-Type: application/json;charset=UTF-8\r\n"
                        "Content-Length: %zu\r\nConnection: close\r\n\r\n",
                        tradecode, host, len);
    if (send_all(fd, head, (size_t)head_len) != 0 || send_all(fd, request, len) != 0)
    {
        close(fd);
        return fail(3, "发送请求失败");
    }
    do
    {
        reply = realloc(reply, size + 4097);
        got = recv(fd, reply + size, 4096, 0);
        size += got > 0 ? (size_t)got : 0;
    } while (got > 0);
    close(fd);
    reply[size] = '\0';

    body = strstr(reply, "\r\n\r\n");
    sscanf(reply, "HTTP/%*s %d", &status);
    if (body == NULL || status != 200)
    {
        free(reply);
        return fail(4, "平台应答错误");
    }
    if (buffsize > 0)
    {
        snprintf(response, buffsize, "%s", body + 4);
    }
    free(reply);
    last_error = 0;
    return 0;
}
